/*
 * Fills one CaptchaModel per call. The text comes from six cryptographically random bytes, and the
 * PNG of that text is stored as base64. resFlag is set to true only after both steps finish; on
 * any failure the error is logged and the model is returned with resFlag false.
 */
using PLCCWebAPI.Models;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;

namespace PLCCWebAPI.Services
{
    /// <summary>
    /// Makes a captcha: a random text and that text drawn into a PNG image, sent as base64.
    /// </summary>
    public class GenerateCaptcha
    {
        /// <summary>
        /// Holds 55 characters, leaving out I, O, i, l, o, 0 and 1.
        /// </summary>
        private const string CaptchaCharacters = "ABCDEFGHJKLMNPQRSTUVWXYZabcdefghjkmnpqrstuvwxyz23456789";

        public static CaptchaModel ProcessRequestNew()
        {
            CaptchaModel captcha = new CaptchaModel();
            try
            {
                byte[] randomBytes = new byte[6];
                using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                {
                    rng.GetBytes(randomBytes);
                }
                char[] text = new char[randomBytes.Length];
                for (int i = 0; i < randomBytes.Length; i++)
                {
                    // Each byte (0 to 255) is mapped onto the 55 characters by remainder, e.g.
                    // byte 200 gives index 200 % 55 = 35, which is 'n'.
                    text[i] = CaptchaCharacters[randomBytes[i] % CaptchaCharacters.Length];
                }
                captcha.captchaText = new string(text);

                using (Bitmap bitmap = new Bitmap(160, 50))
                using (Graphics graphics = Graphics.FromImage(bitmap))
                using (Font font = new Font(FontFamily.GenericSansSerif, 24, FontStyle.Bold))
                using (MemoryStream stream = new MemoryStream())
                {
                    graphics.Clear(Color.White);
                    graphics.DrawString(captcha.captchaText, font, Brushes.Black, 10, 6);
                    bitmap.Save(stream, ImageFormat.Png);
                    captcha.captchaImg = Convert.ToBase64String(stream.ToArray());
                }
                captcha.resFlag = true;
            }
            catch (Exception ex)
            {
                captcha.resFlag = false;
                // Logs with app name "PLCC", log type "E" and no client IP. The logger does not
                // throw, so the model is still returned.
                ErrorLogging.LogErrorToCCDB(ex, "PLCC", MethodBase.GetCurrentMethod().Name, ex.Message, "E", "");
            }
            return captcha;
        }
    }
}
