/*
 * Plain mutable holder of two public Vector3 fields, each zero until assigned.
 */
using UnityEngine;

namespace Assets.Script.Modules.SLamModule
{
    public class SizeAngleControl
    {
        public Vector3 oriSize;
        public Vector3 oriAngle;
    }
}
