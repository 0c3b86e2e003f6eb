/*
 * Renders a string as a QR code and converts the GDI+ bitmap into a WPF ImageSource.
 */
using QRCoder;
using System;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace 录音转文字.Utils
{
    class CreateEr
    {
        public static ImageSource Create(string url)
        {
            QRCodeGenerator qrGenerator = new QRCodeGenerator();
            // Error correction level Q lets the code stay readable with about a quarter of it
            // damaged.
            QRCodeData qrCodeData = qrGenerator.CreateQrCode(url, QRCodeGenerator.ECCLevel.Q); 
            QRCode qrCode = new QRCode(qrCodeData);
            // Draws 100 pixels per module, black on white, with no icon and with the quiet zone,
            // then hands the GDI bitmap handle to WPF.
            return Imaging.CreateBitmapSourceFromHBitmap(qrCode.GetGraphic(100, System.Drawing.Color.Black, System.Drawing.Color.White,null,15,6,true).GetHbitmap(), IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }
    }
}
