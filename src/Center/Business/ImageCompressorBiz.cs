/*
 * Loads an image with ImageSharp, optionally resizes it, and saves it to another path with an
 * encoder picked from the output extension, returning true once the save completes. Any exception
 * is logged and gives false.
 */
using System;
using System.Text;
using WelmeVex.Platform.Logging;


using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.Formats.Png;
using SixLabors.ImageSharp.Processing;
using System.IO;

namespace WelmeVex.Platform.Center.Business
{
    public class ImageCompressorBiz
    {
        /// <summary>
        /// quality only affects .jpg and .jpeg output. maxWidth and maxHeight are target sizes, so
        /// a smaller image is enlarged too.
        /// </summary>
        public static bool CompressImage(string inputImagePath
                                        , string outputImagePath
                                        , int quality = 75          // JPEG 품질 (0~100)
                                        , int maxWidth = 0          // 최대 너비 (0 = 원본 비율 유지)
                                        , int maxHeight = 0          // 최대 높이 (0 = 원본 비율 유지)
            )
        {
            bool returnResult = false;

            try
            {
                // 이미지 로드
                using (Image image = Image.Load(inputImagePath))
                {
                    // 이미지 리사이징 (최대 크기 설정 시)
                    if (maxWidth > 0 || maxHeight > 0)
                    {
                        // When both limits are set, the image is resized to exactly maxWidth by
                        // maxHeight, whatever its aspect ratio.
                        int newWidth = maxWidth > 0 ? maxWidth : image.Width;
                        int newHeight = maxHeight > 0 ? maxHeight : image.Height;

                        // 한쪽만 지정된 경우 원본 비율 유지
                        if (maxWidth == 0 && maxHeight > 0)
                        {
                            // Example: 4000x3000 with maxHeight 600 gives 4000/3000*600 = 800
                            // wide; the int cast truncates any fraction.
                            newWidth = (int)(image.Width / (double)image.Height * maxHeight);
                        }
                        else if (maxHeight == 0 && maxWidth > 0)
                        {
                            // Example: 4000x3000 with maxWidth 800 gives 3000/4000*800 = 600 high.
                            newHeight = (int)(image.Height / (double)image.Width * maxWidth);
                        }

                        image.Mutate(x => x.Resize(newWidth, newHeight));
                    }


                    // JPEG 인코딩 옵션
                    var encoder = new JpegEncoder
                    {
                        Quality = quality // 품질 설정 (0~100)
                    };

                    // 확장자에 따라 저장
                    string extension = Path.GetExtension(outputImagePath).ToLowerInvariant();
                    // The extension was lower-cased first, so .JPG also takes this branch.
                    if (extension == ".jpg" || extension == ".jpeg")
                    {
                        image.Save(outputImagePath, encoder);
                    }
                    else if (extension == ".png")
                    {
                        // PNG output ignores quality and uses the highest compression level.
                        var pngEncoder = new PngEncoder
                        {
                            CompressionLevel = PngCompressionLevel.BestCompression // 최대 압축
                        };
                        image.Save(outputImagePath, pngEncoder);
                    }
                    else
                    {
                        // Other extensions use ImageSharp's encoder for that extension; an unknown
                        // one throws, and the method returns false.
                        image.Save(outputImagePath);
                    }

                    // Set before the size log, so a failure while reading file sizes still returns
                    // true.
                    returnResult = true;

                    var stringBuilder = new StringBuilder();
                    stringBuilder.AppendLine($"이미지 압축 및 저장 완료: {outputImagePath}");
                    // Sizes are bytes divided by 1024 with two decimals; for example, 2048 bytes
                    // prints 2.00 KB.
                    stringBuilder.AppendLine($"원본 파일 크기: {(new FileInfo(inputImagePath).Length / 1024.0):F2} KB");
                    stringBuilder.AppendLine($"압축 후 파일 크기: {(new FileInfo(outputImagePath).Length / 1024.0):F2} KB");
                    stringBuilder.AppendLine($"압축 품질: {quality}");
                    LogHelper.InfoLog(stringBuilder.ToString());
                }

            }
            catch (Exception ex)
            {
                LogHelper.ExceptionLog(ex.ToString());
            }

            return returnResult;

        }
    }
}
