/*
 * Extension methods split a Unity Matrix4x4 into rotation, translation and per-axis scale, and a
 * helper builds a look-at matrix.
 */
using System.IO.Compression;
using UnityEngine;
public static class  MyUtils {
	public static Quaternion GetRotation (this Matrix4x4 matrix) {
		Vector3 forward;
		
		// The third column is the forward axis and the second is up.
		forward.x = matrix.m02;
		forward.y = matrix.m12;
		forward.z = matrix.m22;

		Vector3 up;
		up.x = matrix.m01;
		up.y = matrix.m11;
		up.z = matrix.m21;
			
		return  Quaternion.LookRotation(forward, up) ;
	}
	
	public static Vector3 GetPosition(this Matrix4x4 matrix) {
		float x = matrix.m03;
		float y = matrix.m13;
		float z = matrix.m23;
            return new Vector3(x, y, z);
        }

        public static Vector3 GetScale(this Matrix4x4 matrix) {
            // Each column's length gives that axis scale; the bottom-row term is 0 in an affine
            // matrix.
            var x = new Vector4(matrix.m00, matrix.m10, matrix.m20, matrix.m30).magnitude;
            var y = new Vector4(matrix.m01, matrix.m11, matrix.m21, matrix.m31).magnitude;
            var z = new Vector4(matrix.m02, matrix.m12, matrix.m22, matrix.m32).magnitude;
            return new Vector3(x, y, z);
        }
		

public static Matrix4x4 getLookAtMatrix(Vector3 pos, Vector3 target, Vector3 up)
{
    // Example: pos (0,0,0), target (0,0,1), up (0,1,0) give axes x (1,0,0), y (0,1,0), z (0,0,1)
    // and zero translation, so the result is the identity.
    var zaxis = Vector3.Normalize(target - pos);
    var xaxis = Vector3.Normalize(Vector3.Cross(up, zaxis));
    var yaxis = Vector3.Normalize(Vector3.Cross(zaxis, xaxis));

    var ret = new Matrix4x4();
    ret.SetRow(0, new Vector4(xaxis.x, yaxis.x, zaxis.x, -Vector3.Dot(pos, xaxis) ));
    ret.SetRow(1, new Vector4(xaxis.y, yaxis.y, zaxis.y, -Vector3.Dot(pos, yaxis) ));
    ret.SetRow(2, new Vector4(xaxis.z, yaxis.z, zaxis.z, -Vector3.Dot(pos, zaxis) ));
    ret.SetRow(3, new Vector4(0, 0, 0, 1));

    return ret;
}
}
