/*
 * Describes one material: its shader, textures, color, metal and emission settings, plus separate
 * iOS and Android addresses and sizes. Every value, numeric ones included, is a string that
 * callers must parse.
 */
using UnityEngine;

public class MaterialData {

    public string ml_id;
    public string ml_material_name;
    public string shader; // ios|android 需要的shader
    public string albedoMap; // 贴图
    public string color;// 颜色
    public string metalness;// 金属度
    public string roughness;// 透明度
    public string metalnessMap;// 金属贴图
    public string emission_switch;// 自发光开关
    public string emissioncolor;// 自发光颜色
    public string normalMap; // 法线贴图
    public string normalScale; // 法线强度
    public string iosAddr;
    public string iosSize;
    public string andAddr;
    public string andSize;
    public string ml_package; // 包名



}
