/*
 * Static GDI+ helpers that read image bytes, normalise and check image MIME types, find encoders,
 * place watermarks, and write resized or cropped thumbnails to disk. The drawing methods first
 * pass each image through GetNonPixelIndexedImage so a Graphics can be created on it. They then
 * draw and save to a file with an Encoder.Quality parameter. GetImageCodecInfo and
 * GetWaterImagePoint supply the codec and position arguments that AddWaterMark and Zoom take.
 * AddWaterMark and Zoom dispose the images passed in before returning, so callers must not use
 * those objects afterwards.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Drawing.Drawing2D;

namespace Ixmebex.EnterpriseLibrary.Common
{
    public static class ImageUtility
    {
        /// <summary>
        /// 获取图片二进制数组
        /// </summary>
        public static Byte[] GetBytes(Stream stream)
        {
            Byte[] buffer = null;
            // Decoding the stream checks that it holds an image GDI+ can read, and RawFormat
            // reports the real encoded format regardless of any declared content type.
            Image img = Image.FromStream(stream);
            // Only JPEG and BMP are returned as stored. Any other decoded format, such as PNG or
            // GIF, is re-encoded to JPEG with default encoder settings, so the bytes returned are
            // always JPEG or BMP.
            if (img.RawFormat.Guid != ImageFormat.Jpeg.Guid && img.RawFormat.Guid != ImageFormat.Bmp.Guid)
            {
                MemoryStream jpegStream = new MemoryStream();
                img.Save(jpegStream, ImageFormat.Jpeg);
                buffer = jpegStream.ToArray();
                // ToArray copies the encoded bytes out, so closing the memory stream here does not
                // affect the returned buffer.
                jpegStream.Close();
            }
            else
            {
                // Decoding moved the stream's position, so it is rewound before copying. This
                // requires a seekable stream, and Length must fit in an int for the cast below.
                stream.Position = 0;
                buffer = new byte[stream.Length];
                stream.Read(buffer, 0, (int)stream.Length);
            }
            // The decoded image is needed only for the format check and conversion. The stream
            // itself stays open and belongs to the caller.
            img.Dispose();
            return buffer;
        }
        /// <summary>
        /// 获取图片二进制数组
        /// </summary>
        public static Byte[] GetBytes(string path)
        {
            FileStream fs = null;
            try
            {
                // The file is opened read-only and handed to the stream overload, which rewinds it
                // as needed. The finally block closes the file even when decoding throws, for
                // example on a file that is not an image.
                fs = File.OpenRead(path);
                return GetBytes(fs);
            }
            finally
            {
                if (fs != null) fs.Close();
            }
        }
        /// <summary>
        /// 判断文件是否为图片类型文件
        /// </summary>
        public static Boolean IsImageContentType(String contentType)
        {
            // Lower-casing makes the match case-insensitive, so "IMAGE/PNG" passes. Parameters
            // after the type are not stripped, so "image/png; x=1" does not match.
            contentType = contentType.ToLower();
            // Accepts exactly seven spellings: three for JPEG, two for PNG, one for GIF and one
            // for BMP.
            if (contentType == "image/pjpeg" || contentType == "image/jpeg" || contentType == "image/jpg"
                || contentType == "image/png" || contentType == "image/x-png"
                || contentType == "image/gif" || contentType == "image/bmp")
                return true;
            else
                return false;
        }
        /// <summary>
        /// 获取图片格式的ContentType
        /// </summary>
        public static String GetImageContentType(String contentType)
        {
            //image/pjpeg,image/jpeg,image/jpg,image/png,image/x-png,image/gif,image/bmp,
            contentType = contentType.ToLower();
            // Folds the JPEG aliases onto "image/jpeg", so "Image/PJPEG" becomes "image/jpeg".
            // These are the MIME names GDI+ encoders report, which GetImageCodecInfo relies on.
            if (contentType == "image/pjpeg" || contentType == "image/jpeg" || contentType == "image/jpg")
                contentType = "image/jpeg";
            // "image/x-png" maps to "image/png". Every other value, including GIF and BMP, is
            // returned only lower-cased.
            if (contentType == "image/x-png" || contentType == "image/png")
                contentType = "image/png";
            return contentType;
        }
        /// <summary>
        /// 获取指定ContentType的编码解码器
        /// </summary>
        public static ImageCodecInfo GetImageCodecInfo(String contentType)
        {
            // Normalising first lets aliases such as "image/jpg" or "image/x-png" find the JPEG or
            // PNG encoder.
            contentType = GetImageContentType(contentType.ToLower());
            ImageCodecInfo imageCodecInfo = null;
            // Encoders rather than decoders are scanned, because the result is passed to Save.
            ImageCodecInfo[] encoderInfo = ImageCodecInfo.GetImageEncoders();
            foreach (ImageCodecInfo ici in encoderInfo)
            {
                // This is an exact comparison with the encoder's MimeType, and the loop does not
                // break, so the last match wins. If nothing matches, the result stays null.
                if (ici.MimeType == contentType)
                    imageCodecInfo = ici;
            }
            return imageCodecInfo;
        }
        /// <summary>
        /// 确定图片的像素格式是否有索引
        /// </summary>
        public static Boolean IsIndexedPixelFormat(PixelFormat pixelFormat)
        {
            // GDI+ cannot create a Graphics on an image with an indexed pixel format, which is why
            // these formats are converted before drawing. The list also holds Undefined and 16-bit
            // ARGB1555, so those are treated the same way.
            PixelFormat[] indexedPixelFormats = {PixelFormat.Undefined, PixelFormat.Format1bppIndexed, PixelFormat.Format4bppIndexed,
                                                    PixelFormat.Format8bppIndexed, PixelFormat.Format16bppArgb1555};
            foreach (PixelFormat pf in indexedPixelFormats)
            {
                if (pf.Equals(pixelFormat))
                    return true;
            }

            return false;
        }
        /// <summary>
        /// 获取非Indexed的Image对象
        /// </summary>
        public static Image GetNonPixelIndexedImage(Image sourceImage)
        {
            // When conversion is needed, the image is redrawn onto a new 32-bit ARGB bitmap of the
            // same size and the original is disposed. Callers must therefore continue with the
            // returned image, never the argument.
            if (IsIndexedPixelFormat(sourceImage.PixelFormat))
            {
                Bitmap sourceImagebitmap = new Bitmap(sourceImage.Width, sourceImage.Height, PixelFormat.Format32bppArgb);
                using (Graphics g = Graphics.FromImage(sourceImagebitmap))
                {
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    g.SmoothingMode = SmoothingMode.HighQuality;
                    g.CompositingQuality = CompositingQuality.HighQuality;
                    g.DrawImage(sourceImage, 0, 0);
                    // The source is disposed only after it has been drawn. The new bitmap stays
                    // valid when the Graphics is disposed on return.
                    sourceImage.Dispose();

                    return sourceImagebitmap;
                }
            }
            else
            {
                // Images already in a drawable format come back as the same object, undisposed.
                return sourceImage;
            }
        }
        /// <summary>
        /// 获取水印图片位置
        /// </summary>
        public static Point GetWaterImagePoint(Size sourceImageSize, Size waterImageSize, int margin, int position)
        {
            // Positions 1 to 9 form a 3x3 grid read row by row: 1 top-left, 2 top-centre, 3
            // top-right, 4 middle-left, 5 centre, up to 9 bottom-right. Margin insets edge
            // placements but not centred axes. Example: an 800x600 source, a 200x100 watermark and
            // margin 10 give (590, 490) for 9 and (300, 250) for 5.
            switch (position)
            {
                case 1: return new Point(margin, margin);
                case 2: return new Point((sourceImageSize.Width / 2) - (waterImageSize.Width / 2), margin);
                case 3: return new Point(sourceImageSize.Width - margin - waterImageSize.Width, margin);
                case 4: return new Point(margin, (sourceImageSize.Height / 2) - (waterImageSize.Height / 2));
                case 5: return new Point((sourceImageSize.Width / 2) - (waterImageSize.Width / 2), (sourceImageSize.Height / 2) - (waterImageSize.Height / 2));
                case 6: return new Point(sourceImageSize.Width - margin - waterImageSize.Width, (sourceImageSize.Height / 2) - (waterImageSize.Height / 2));
                case 7: return new Point(margin, sourceImageSize.Height - margin - waterImageSize.Height);
                case 8: return new Point((sourceImageSize.Width / 2) - (waterImageSize.Width / 2), sourceImageSize.Height - margin - waterImageSize.Height);
                case 9: return new Point(sourceImageSize.Width - margin - waterImageSize.Width, sourceImageSize.Height - margin - waterImageSize.Height);
                // Any other value, including 0, falls back to the top-left corner with no margin.
                default: return new Point(0, 0);
            }
        }
        /// <summary>
        /// 添加图片水印
        /// </summary>
        public static void AddWaterMark(//待加水印的原始图片
                                Image sourceImage,
                                //编码解码器
                                ImageCodecInfo imageCodecInfo,
                                //保存文件路径
                                string savePath,
                                //生成的图片质量
                                int quality,
                                //文本水印
                                string waterText,
                                //文本字体
                                Font waterTextFont,
                                //文本字刷
                                Brush WaterTextBrush,
                                //文本位置区
                                Point waterTextPoint,
                                //待加图像水印图片
                                Image waterImage,
                                //图像位置区
                                Point waterImagePoint)
        {
            //索引像素格式的图片转换为32位  
            sourceImage = GetNonPixelIndexedImage(sourceImage);
            // Both images are replaced by their drawable versions before any Graphics is created.
            // An indexed original is disposed by that call.
            waterImage = GetNonPixelIndexedImage(waterImage);

            //添加文本水印
            if (!String.IsNullOrEmpty(waterText.Trim()))
            {
                // Text is drawn and saved first. If the image watermark below also runs, it draws
                // on the same bitmap and saves to savePath again, so the final file carries both.
                using (Graphics g = Graphics.FromImage(sourceImage))
                {
                    g.DrawString(waterText, waterTextFont, WaterTextBrush, waterTextPoint.X, waterTextPoint.Y);
                    EncoderParameters ep = new EncoderParameters(1);
                    // Quality is the Encoder.Quality value; for the JPEG encoder this is the 0–100
                    // compression level.
                    ep.Param[0] = new EncoderParameter(Encoder.Quality, quality);
                    sourceImage.Save(savePath, imageCodecInfo, ep);
                    ep.Dispose();
                    g.Dispose();
                }
            }

            //添加图像水印
            if (waterImage != null && sourceImage.Width >= waterImage.Width && sourceImage.Height >= waterImage.Height)
            {
                // The image watermark is drawn only when it is no larger than the source in both
                // dimensions, otherwise it is skipped. The position itself is not checked, so part
                // of the watermark can fall outside the source.
                using (Graphics g = Graphics.FromImage(sourceImage))
                {
                    //设置颜色
                    ImageAttributes imageAttributes = new ImageAttributes();
                    ColorMap colorMap = new ColorMap();
                    // The remap table turns fully opaque pure green into fully transparent. Green
                    // pixels in the watermark therefore act as a colour key that lets the source
                    // show through.
                    colorMap.OldColor = Color.FromArgb(255, 0, 255, 0);
                    colorMap.NewColor = Color.FromArgb(0, 0, 0, 0);
                    ColorMap[] remapTable = { colorMap };
                    imageAttributes.SetRemapTable(remapTable, ColorAdjustType.Bitmap);
                    // This is an identity matrix, so colours and alpha pass through unchanged and
                    // only the remap above alters the watermark.
                    float[][] colorMatrixElements = {
                                                    new float[]{1,0,0,0,0},
                                                    new float[]{0,1,0,0,0},
                                                    new float[]{0,0,1,0,0},
                                                    new float[]{0,0,0,1,0},
                                                    new float[]{0,0,0,0,1}  };
                    ColorMatrix colorMatrix = new ColorMatrix(colorMatrixElements);
                    imageAttributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

                    //设置高质量插值法  
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    //设置高质量,低速度呈现平滑程度  
                    g.SmoothingMode = SmoothingMode.HighQuality;
                    //绘图  
                    g.DrawImage(waterImage, new Rectangle(waterImagePoint.X, waterImagePoint.Y, waterImage.Width, waterImage.Height), 0, 0, waterImage.Width, waterImage.Height, GraphicsUnit.Pixel, imageAttributes);
                    EncoderParameters ep = new EncoderParameters(1);
                    ep.Param[0] = new EncoderParameter(Encoder.Quality, quality);
                    // This overwrites any file the text step wrote, now with both text and image
                    // on it.
                    sourceImage.Save(savePath, imageCodecInfo, ep);
                    ep.Dispose();
                    imageAttributes.Dispose();
                    g.Dispose();
                }
            }

            // Both images are disposed here, including the caller's originals, whether or not
            // anything was drawn or saved.
            waterImage.Dispose();
            sourceImage.Dispose();
        }
        /// <summary>
        /// 添加文本水印
        /// </summary>
        public static void AddWaterMark(//待加水印的原始图片
                              Image sourceImage,
                              //编码解码器
                              ImageCodecInfo imageCodecInfo,
                              //保存文件路径
                              string savePath,
                              //生成的图片质量
                              int quality,
                              //文本水印
                              string waterText,
                              //文本字体
                              Font waterTextFont,
                              //文本字刷
                              Brush WaterTextBrush,
                              //位置区
                              Point waterTextPoint)
        {
            //索引像素格式的图片转换为32位  
            sourceImage = GetNonPixelIndexedImage(sourceImage);

            //添加文本水印
            if (!String.IsNullOrEmpty(waterText.Trim()))
            {
                // When waterText is empty or whitespace nothing is saved and savePath is left
                // untouched, but sourceImage is still disposed below.
                using (Graphics g = Graphics.FromImage(sourceImage))
                {
                    g.DrawString(waterText, waterTextFont, WaterTextBrush, waterTextPoint.X, waterTextPoint.Y);
                    EncoderParameters ep = new EncoderParameters(1);
                    ep.Param[0] = new EncoderParameter(Encoder.Quality, quality);
                    sourceImage.Save(savePath, imageCodecInfo, ep);
                    ep.Dispose();
                    g.Dispose();
                }
            }

            // Either the caller's image or its converted copy is disposed here, and a converted
            // original was already disposed during conversion. Both ways, the caller's object is
            // unusable afterwards.
            sourceImage.Dispose();
        }
        /// <summary>
        /// 添加图像水印
        /// </summary>
        public static void AddWaterMark(//待加水印的原始图片
                              Image sourceImage,
                              //编码解码器
                              ImageCodecInfo imageCodecInfo,
                              //保存文件路径
                              string savePath,
                              //生成的图片质量
                              int quality,
                              //待加图像水印图片
                              Image waterImage,
                              //位置区
                              Point waterImagePoint)
        {
            //索引像素格式的图片转换为32位  
            sourceImage = GetNonPixelIndexedImage(sourceImage);
            // The watermark is converted as well, since it is drawn with its pixel data through
            // ImageAttributes.
            waterImage = GetNonPixelIndexedImage(waterImage);

            //添加图像水印
            if (waterImage != null && sourceImage.Width >= waterImage.Width && sourceImage.Height >= waterImage.Height)
            {
                // This uses the same fit check and drawing as the combined overload, but this is
                // the only save, so savePath is written only when the watermark fits.
                using (Graphics g = Graphics.FromImage(sourceImage))
                {
                    //设置颜色
                    ImageAttributes imageAttributes = new ImageAttributes();
                    ColorMap colorMap = new ColorMap();
                    // As in the combined overload, opaque pure green in the watermark becomes
                    // transparent.
                    colorMap.OldColor = Color.FromArgb(255, 0, 255, 0);
                    colorMap.NewColor = Color.FromArgb(0, 0, 0, 0);
                    ColorMap[] remapTable = { colorMap };
                    imageAttributes.SetRemapTable(remapTable, ColorAdjustType.Bitmap);
                    float[][] colorMatrixElements = {
                                                    new float[]{1,0,0,0,0},
                                                    new float[]{0,1,0,0,0},
                                                    new float[]{0,0,1,0,0},
                                                    new float[]{0,0,0,1,0},
                                                    new float[]{0,0,0,0,1}  };
                    ColorMatrix colorMatrix = new ColorMatrix(colorMatrixElements);
                    imageAttributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

                    //设置高质量插值法  
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    //设置高质量,低速度呈现平滑程度  
                    g.SmoothingMode = SmoothingMode.HighQuality;
                    //绘图  
                    g.DrawImage(waterImage, new Rectangle(waterImagePoint.X, waterImagePoint.Y, waterImage.Width, waterImage.Height), 0, 0, waterImage.Width, waterImage.Height, GraphicsUnit.Pixel, imageAttributes);
                    EncoderParameters ep = new EncoderParameters(1);
                    ep.Param[0] = new EncoderParameter(Encoder.Quality, quality);
                    sourceImage.Save(savePath, imageCodecInfo, ep);
                    ep.Dispose();
                    imageAttributes.Dispose();
                    g.Dispose();
                }
            }

            // The caller's images are released even when the watermark was too large and nothing
            // was saved.
            waterImage.Dispose();
            sourceImage.Dispose();
        }
        /// <summary>
        /// 生成图片缩略图
        /// </summary>
        /// <param name="sourceImage">原图</param>
        /// <param name="imageCodecInfo">原图图片格式</param>
        /// <param name="targetSize">缩略图大小。宽、高都为0时，缩略图的大小为原图大小；只有一项为0时，这项按原图比例计算；都不为0时，按比例裁剪后缩放到该大小。</param>
        /// <param name="quality">缩略图质量</param>
        /// <param name="savePath">缩略图保存路径</param>
        /// <param name="isSaveWhenSmall">是否保存大小小于缩略图大小的图片</param>
        public static void Zoom(Image sourceImage, ImageCodecInfo imageCodecInfo, Size targetSize, int quality, String savePath, Boolean isSaveWhenSmall)
        {
            // The four blocks below each test targetSize as it stands after earlier blocks have
            // changed it. More than one block can therefore run and save to savePath.
            sourceImage = GetNonPixelIndexedImage(sourceImage);

            // 对输入图片按比例大小判断输出
            if (targetSize.Width == 0 && targetSize.Height == 0)
            {
                // With both sizes 0 the output keeps the source size. After this block, the final
                // both-nonzero block also runs with equal ratios and saves a same-size copy again.
                targetSize.Width = sourceImage.Width;
                targetSize.Height = sourceImage.Height;

                Image imgTemplate = new Bitmap(targetSize.Width, targetSize.Height);
                Graphics g = Graphics.FromImage(imgTemplate);
                g.InterpolationMode = InterpolationMode.High;
                g.SmoothingMode = SmoothingMode.HighQuality;
                g.Clear(Color.Transparent);
                g.DrawImage(sourceImage, new Rectangle(0, 0, targetSize.Width, targetSize.Height), new Rectangle(0, 0, sourceImage.Width, sourceImage.Height), GraphicsUnit.Pixel);

                EncoderParameters ep = new EncoderParameters(1);
                ep.Param[0] = new EncoderParameter(Encoder.Quality, quality);
                imgTemplate.Save(savePath, imageCodecInfo, ep);
                ep.Dispose();
                g.Dispose();
                imgTemplate.Dispose();
            }
            if (targetSize.Width != 0 && targetSize.Height == 0)
            {
                // For a width-only target with isSaveWhenSmall set, a source no wider than the
                // target is kept at its own size instead of being enlarged. With the flag clear, a
                // narrower source is scaled up to the target width.
                if (isSaveWhenSmall && sourceImage.Width <= targetSize.Width)
                {
                    targetSize.Width = sourceImage.Width;
                    targetSize.Height = sourceImage.Height;

                    Image imgTemplate = new Bitmap(targetSize.Width, targetSize.Height);
                    Graphics g = Graphics.FromImage(imgTemplate);
                    g.InterpolationMode = InterpolationMode.High;
                    g.SmoothingMode = SmoothingMode.HighQuality;
                    g.Clear(Color.Transparent);
                    g.DrawImage(sourceImage, new Rectangle(0, 0, targetSize.Width, targetSize.Height), new Rectangle(0, 0, sourceImage.Width, sourceImage.Height), GraphicsUnit.Pixel);

                    EncoderParameters ep = new EncoderParameters(1);
                    ep.Param[0] = new EncoderParameter(Encoder.Quality, quality);
                    imgTemplate.Save(savePath, imageCodecInfo, ep);
                    ep.Dispose();
                    g.Dispose();
                    imgTemplate.Dispose();
                }
                else
                {
                    double wh = (double)sourceImage.Width / sourceImage.Height;
                    // Height follows the source ratio and is truncated: a 1000x500 source with
                    // width 400 gives wh 2 and height 200. The final block then also runs with
                    // this size.
                    targetSize.Height = (int)(targetSize.Width / wh);

                    Image ImgThumb = new Bitmap(targetSize.Width, targetSize.Height);
                    Graphics Grp_ImgThumb = Graphics.FromImage(ImgThumb);
                    Grp_ImgThumb.InterpolationMode = InterpolationMode.High;
                    Grp_ImgThumb.SmoothingMode = SmoothingMode.HighQuality;
                    Grp_ImgThumb.Clear(Color.Transparent);
                    Grp_ImgThumb.DrawImage(sourceImage, new Rectangle(0, 0, targetSize.Width, targetSize.Height), new Rectangle(0, 0, sourceImage.Width, sourceImage.Height), GraphicsUnit.Pixel);

                    EncoderParameters ep2 = new EncoderParameters(1);
                    ep2.Param[0] = new EncoderParameter(Encoder.Quality, quality);
                    ImgThumb.Save(savePath, imageCodecInfo, ep2);
                    ep2.Dispose();
                    Grp_ImgThumb.Dispose();
                    ImgThumb.Dispose();
                }
            }
            if (targetSize.Width == 0 && targetSize.Height != 0)
            {
                // A height-only target mirrors the width case: when the flag is set, a source no
                // taller than the target is kept at its own size.
                if (isSaveWhenSmall && sourceImage.Height <= targetSize.Height)
                {
                    targetSize.Width = sourceImage.Width;
                    targetSize.Height = sourceImage.Height;

                    Image imgTemplate = new Bitmap(targetSize.Width, targetSize.Height);
                    Graphics g = Graphics.FromImage(imgTemplate);
                    g.InterpolationMode = InterpolationMode.High;
                    g.SmoothingMode = SmoothingMode.HighQuality;
                    g.Clear(Color.Transparent);
                    g.DrawImage(sourceImage, new Rectangle(0, 0, targetSize.Width, targetSize.Height), new Rectangle(0, 0, sourceImage.Width, sourceImage.Height), GraphicsUnit.Pixel);

                    EncoderParameters ep = new EncoderParameters(1);
                    ep.Param[0] = new EncoderParameter(Encoder.Quality, quality);
                    imgTemplate.Save(savePath, imageCodecInfo, ep);
                    ep.Dispose();
                    g.Dispose();
                    imgTemplate.Dispose();
                }
                else
                {
                    double wh = (double)sourceImage.Width / sourceImage.Height;
                    // Width is height times the source ratio, truncated: a 1000x500 source with
                    // height 100 gives width 200. The final block then also runs with this size.
                    targetSize.Width = (int)(targetSize.Height * wh);

                    Image ImgThumb = new Bitmap(targetSize.Width, targetSize.Height);
                    Graphics Grp_ImgThumb = Graphics.FromImage(ImgThumb);
                    Grp_ImgThumb.InterpolationMode = InterpolationMode.High;
                    Grp_ImgThumb.SmoothingMode = SmoothingMode.HighQuality;
                    Grp_ImgThumb.Clear(Color.Transparent);
                    Grp_ImgThumb.DrawImage(sourceImage, new Rectangle(0, 0, targetSize.Width, targetSize.Height), new Rectangle(0, 0, sourceImage.Width, sourceImage.Height), GraphicsUnit.Pixel);

                    EncoderParameters ep2 = new EncoderParameters(1);
                    ep2.Param[0] = new EncoderParameter(Encoder.Quality, quality);
                    ImgThumb.Save(savePath, imageCodecInfo, ep2);
                    ep2.Dispose();
                    Grp_ImgThumb.Dispose();
                    ImgThumb.Dispose();
                }
            }
            // When both sides are given and the ratios are equal, the source is scaled straight to
            // the target. Otherwise a centred region with the target's ratio is first copied into
            // imgGap, and imgGap is then scaled to the target size.
            if (targetSize.Width != 0 && targetSize.Height != 0)
            {
                double wh = (double)sourceImage.Width / sourceImage.Height;
                double wh2 = (double)targetSize.Width / targetSize.Height;

                // This is an exact double comparison; 800x600 and 400x300 both yield the same
                // double and skip cropping.
                if (wh == wh2)
                {
                    Image ImgThumb = new Bitmap(targetSize.Width, targetSize.Height);
                    Graphics Grp_ImgThumb = Graphics.FromImage(ImgThumb);
                    Grp_ImgThumb.InterpolationMode = InterpolationMode.High;
                    Grp_ImgThumb.SmoothingMode = SmoothingMode.HighQuality;
                    Grp_ImgThumb.Clear(Color.Transparent);
                    Grp_ImgThumb.DrawImage(sourceImage, new Rectangle(0, 0, targetSize.Width, targetSize.Height), new Rectangle(0, 0, sourceImage.Width, sourceImage.Height), GraphicsUnit.Pixel);

                    EncoderParameters ep2 = new EncoderParameters(1);
                    ep2.Param[0] = new EncoderParameter(Encoder.Quality, quality);
                    ImgThumb.Save(savePath, imageCodecInfo, ep2);
                    ep2.Dispose();
                    Grp_ImgThumb.Dispose();
                    ImgThumb.Dispose();
                }
                else
                {
                    Image imgGap = null;
                    Graphics grpImgGap = null;
                    // For a square target, the largest centred square of the source is cut out, or
                    // the source is used as is when it is already square.
                    if (targetSize.Width == targetSize.Height)
                    {
                        if (sourceImage.Width != sourceImage.Height)
                        {
                            Rectangle SrcRect = new Rectangle(0, 0, 0, 0);
                            Rectangle DestRect = new Rectangle(0, 0, 0, 0);

                            if (sourceImage.Width > sourceImage.Height)
                            {
                                imgGap = new Bitmap(sourceImage.Height, sourceImage.Height);
                                grpImgGap = Graphics.FromImage(imgGap);

                                // SrcRect is the centre square read from the source and DestRect
                                // is where it lands in imgGap. Example: 800x600 reads x 100..700.
                                SrcRect = new Rectangle((sourceImage.Width - sourceImage.Height) / 2, 0, sourceImage.Height, sourceImage.Height);
                                DestRect = new Rectangle(0, 0, sourceImage.Height, sourceImage.Height);
                            }
                            else
                            {
                                // For a tall source, the square spans the full width and is
                                // centred vertically, so a 600x800 source reads y 100 to 700.
                                imgGap = new Bitmap(sourceImage.Width, sourceImage.Width);
                                grpImgGap = Graphics.FromImage(imgGap);

                                SrcRect = new Rectangle(0, (sourceImage.Height - sourceImage.Width) / 2, sourceImage.Width, sourceImage.Width);
                                DestRect = new Rectangle(0, 0, sourceImage.Width, sourceImage.Width);
                            }
                            grpImgGap.InterpolationMode = InterpolationMode.HighQualityBicubic;
                            grpImgGap.SmoothingMode = SmoothingMode.HighQuality;
                            // The white fill ends up covered, because DestRect spans the whole of
                            // imgGap.
                            grpImgGap.Clear(Color.White);
                            grpImgGap.DrawImage(sourceImage, DestRect, SrcRect, GraphicsUnit.Pixel);
                        }
                        else
                        {
                            // A square source is scaled directly, with no intermediate copy.
                            imgGap = sourceImage;
                        }

                        // This second pass scales the cropped square to the target, for example
                        // the 600x600 centre of an 800x600 source down to 200x200.
                        Image ImgThumb = new Bitmap(targetSize.Width, targetSize.Height);
                        Graphics Grp_ImgThumb = Graphics.FromImage(ImgThumb);
                        Grp_ImgThumb.InterpolationMode = InterpolationMode.High;
                        Grp_ImgThumb.SmoothingMode = SmoothingMode.HighQuality;
                        Grp_ImgThumb.Clear(Color.Transparent);
                        Grp_ImgThumb.DrawImage(imgGap, new Rectangle(0, 0, targetSize.Width, targetSize.Height), new Rectangle(0, 0, imgGap.Width, imgGap.Height), GraphicsUnit.Pixel);

                        EncoderParameters ep2 = new EncoderParameters(1);
                        ep2.Param[0] = new EncoderParameter(Encoder.Quality, quality);
                        ImgThumb.Save(savePath, imageCodecInfo, ep2);
                        ep2.Dispose();
                        Grp_ImgThumb.Dispose();
                        ImgThumb.Dispose();
                    }
                    else
                    {
                        Rectangle SrcRect = new Rectangle(0, 0, 0, 0);
                        Rectangle DestRect = new Rectangle(0, 0, 0, 0);

                        // wh < wh2 means the source is narrower in ratio than the target, so full
                        // width is kept and height is cut to width / wh2, centred. Example:
                        // 800x600 into 300x100 (wh2 3) keeps 800x266 starting at y 166.
                        if (wh < wh2)
                        {
                            imgGap = new Bitmap(sourceImage.Width, (int)Math.Floor(sourceImage.Width / wh2));
                            grpImgGap = Graphics.FromImage(imgGap);

                            SrcRect.X = 0;
                            SrcRect.Y = (int)Math.Floor((sourceImage.Height - (sourceImage.Width / wh2)) / 2);
                            SrcRect.Width = sourceImage.Width;
                            SrcRect.Height = (int)Math.Floor(sourceImage.Width / wh2);

                            DestRect.X = 0;
                            DestRect.Y = 0;
                            DestRect.Width = sourceImage.Width;
                            DestRect.Height = (int)Math.Floor(sourceImage.Width / wh2);
                        }
                        else
                        {
                            // Otherwise the source is wider in ratio, so full height is kept and
                            // width is cut to height × wh2, centred. Example: 600x800 into 200x300
                            // (wh2 about 0.667) keeps 533x800 starting at x 33.
                            imgGap = new Bitmap((int)Math.Floor(sourceImage.Height * wh2), sourceImage.Height);
                            grpImgGap = Graphics.FromImage(imgGap);

                            SrcRect.X = (int)Math.Floor((sourceImage.Width - (sourceImage.Height * wh2)) / 2);
                            SrcRect.Y = 0;
                            SrcRect.Width = (int)Math.Floor(sourceImage.Height * wh2);
                            SrcRect.Height = sourceImage.Height;

                            DestRect.X = 0;
                            DestRect.Y = 0;
                            DestRect.Width = (int)Math.Floor(sourceImage.Height * wh2);
                            DestRect.Height = sourceImage.Height;
                        }
                        grpImgGap.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        grpImgGap.SmoothingMode = SmoothingMode.HighQuality;
                        grpImgGap.Clear(Color.White);
                        grpImgGap.DrawImage(sourceImage, DestRect, SrcRect, GraphicsUnit.Pixel);

                        // The cropped region already has the target's ratio, so scaling it to the
                        // exact target size stretches it only by the amount lost to flooring
                        // above.
                        Image ImgThumb = new Bitmap(targetSize.Width, targetSize.Height);
                        Graphics Grp_ImgThumb = Graphics.FromImage(ImgThumb);
                        Grp_ImgThumb.InterpolationMode = InterpolationMode.High;
                        Grp_ImgThumb.SmoothingMode = SmoothingMode.HighQuality;
                        Grp_ImgThumb.Clear(Color.Transparent);
                        Grp_ImgThumb.DrawImage(imgGap, new Rectangle(0, 0, targetSize.Width, targetSize.Height), new Rectangle(0, 0, imgGap.Width, imgGap.Height), GraphicsUnit.Pixel);

                        EncoderParameters ep2 = new EncoderParameters(1);
                        ep2.Param[0] = new EncoderParameter(Encoder.Quality, quality);
                        ImgThumb.Save(savePath, imageCodecInfo, ep2);
                        ep2.Dispose();
                        Grp_ImgThumb.Dispose();
                        ImgThumb.Dispose();
                    }

                    grpImgGap.Dispose();
                    imgGap.Dispose();
                }
            }

            // The source, or the converted copy that replaced it, is disposed, so the caller's
            // image cannot be used after Zoom.
            sourceImage.Dispose();
        }
    }
}
