/*
 * Static wrappers forward calls to native functions linked into the iOS build via __Internal
 * imports; album, save and device-name calls first check for the iPhone player and do nothing
 * elsewhere.
 */
using UnityEngine;
using System.Runtime.InteropServices;
public class IOSAndUnityInteractive : MonoBehaviour
{
    [DllImport("__Internal")]private static extern void _iosOpenPhotoAlbums();
    [DllImport("__Internal")]private static extern void _iosSaveImageToPhotosAlbum(string imageStr);
    

    [DllImport("__Internal")]private static extern void IOSPeekShock();
    [DllImport("__Internal")]private static extern void IOSPopShock();
    [DllImport("__Internal")]private static extern void IOSThriceShock();

    [DllImport("__Internal")]private static extern string GetUserName();

    public static void  OpenAlbum()
    {
        Debug.Log("打开相册");
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _iosOpenPhotoAlbums();
        }
    }

    public static void SaveImage(string imageUrl)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _iosSaveImageToPhotosAlbum(imageUrl);
        }
    }

    /// <summary>
    /// No platform check here or in the other two haptic wrappers, so the native symbol must be
    /// present wherever these run.
    /// </summary>
    public static void PeekShock()
    {
        IOSPeekShock();
    }

    public static void PopShock()
    {
        IOSPopShock();
    }
    public static void ThriceShock()
    {
        IOSThriceShock();
    }

    public static string GetUserPhoneName()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
           return GetUserName();
        }
        // Callers get null on every non-iPhone platform and must handle it.
        return null;
    }
}
