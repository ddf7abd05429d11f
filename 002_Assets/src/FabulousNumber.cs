/*
 * Wraps a single integer like count, read or sent as likes.
 */
using UnityEngine;
using LitJson;

public class FabulousNumber
{
    public int likes;
}
