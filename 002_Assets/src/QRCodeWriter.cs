/*
 * Encodes a string as a QR code with ZXing and shows it on this object's RawImage with a padding
 * border cropped off. InitQRWriter must run before SetEncodingStr: it creates the cropped target
 * texture and sizes the rect to width by height. Each SetEncodingStr draws the full code into a
 * temporary texture, copies the inner area into the target and destroys the temporary texture.
 */
using UnityEngine;
using UnityEngine.UI;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

public class QRCodeWriter : MonoBehaviour {

    public int height = 256;
    public int width = 256;
    public int paddingWidth = 40;

    Texture2D texture;
    Texture2D tempture;
    RectTransform rect;
    string _textForEncoding;
    Color32[] data;
    RawImage rawImage;

	// Use this for initialization
	void Awake () {
        rect = GetComponent<RectTransform>();
        rawImage = GetComponent<RawImage>();
	}
    void Start () {
    }

    private Color32[] Encode(string textForEncoding) {
        BarcodeWriter writer = new BarcodeWriter {
            Format = BarcodeFormat.QR_CODE,
            Options = new QrCodeEncodingOptions {
                Height = height,
                Width = width
            }
        };
        return writer.Write(textForEncoding);
    }
    void FixedUpdate () {
    }
    void DrawEncoding()
    {
        // Null or empty text leaves the current image unchanged.
        if (_textForEncoding != null && !_textForEncoding.Equals(string.Empty))
        {
            data = Encode(_textForEncoding);
            InitTempTexture();
            tempture.SetPixels32(data);
            tempture.Apply();
            // Crops paddingWidth pixels from every side: with the defaults 256 and 40 the block
            // starts at (40, 40) and is 176x176, the size of texture.
            Color[] c = tempture.GetPixels(paddingWidth, paddingWidth, width - 2 * paddingWidth, height - 2 * paddingWidth);
            Destroy(tempture);
            texture.SetPixels(0, 0, width - 2 * paddingWidth, height - 2 * paddingWidth, c);
            texture.Apply();
            rawImage.texture = texture;
        }
    }
    // 设置编码的字符串
    public void SetEncodingStr (string str) {
        _textForEncoding = str;
        DrawEncoding ();
    }

    // 生成文理
    public void InitQRWriter () {
        texture = new Texture2D ( width - 2 * paddingWidth, height - 2 * paddingWidth, TextureFormat.ARGB32, false )
        {
            anisoLevel = 9,
            wrapMode = TextureWrapMode.Repeat,
            filterMode = FilterMode.Trilinear
        };
        //　二維碼的大小設置
        rect.sizeDelta = new Vector2(width, height);
    }

    private void InitTempTexture() {
        tempture = new Texture2D(width, height, TextureFormat.ARGB32, false)
        {
            anisoLevel = 9,
            wrapMode = TextureWrapMode.Repeat,
            filterMode = FilterMode.Trilinear
        };
    }
    //  意图被清除，生成图片取消
    public void ColseQRWriter() {
        // Only the target texture needs destroying here; the temporary one was destroyed in
        // DrawEncoding.
        Destroy(texture);
        Destroy(gameObject);
    }
}
