/*
 * Holds one product category's name, location and icon as plain strings.
 */
using UnityEngine;

public class ProductsCategory
{
    public string gat_name;
    public string gat_location;
    public string gat_icon;
}
