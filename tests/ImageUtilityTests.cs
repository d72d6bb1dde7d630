/*
 * Exercises ImageUtility on bitmaps drawn in memory: JPEG re-encoding, content-type and codec
 * lookup, redrawing indexed images, watermark placement and drawing, and zooming. Saved files are
 * read back from a per-test folder and checked by size and sampled pixel colours.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Xunit;

namespace Ixmebex.EnterpriseLibrary.Common.Tests
{
    /// <summary>
    /// xUnit makes a new instance for each test and disposes it afterwards, so every test gets its
    /// own empty folder, which is deleted with its contents.
    /// </summary>
    public class ImageUtilityTests : IDisposable
    {
        readonly string _Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Looked up once and shared by the saving tests; PNG is lossless, so the exact pixel
        /// colours checked below survive the save.
        /// </summary>
        static readonly ImageCodecInfo Png = ImageUtility.GetImageCodecInfo("image/png");

        public ImageUtilityTests()
        {
            Directory.CreateDirectory(_Folder);
        }

        public void Dispose()
        {
            Directory.Delete(_Folder, true);
        }

        static Bitmap Draw(int width, int height, Color color)
        {
            Bitmap bitmap = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(color);
            }
            return bitmap;
        }

        static byte[] Encode(Image image, ImageFormat format)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                image.Save(stream, format);
                return stream.ToArray();
            }
        }

        static Size SizeOf(string path)
        {
            // Disposing matters because Image.FromFile keeps the file locked, which would block
            // the folder deletion in Dispose.
            using (Image image = Image.FromFile(path))
            {
                return image.Size;
            }
        }

        string PathOf(string name)
        {
            return Path.Combine(_Folder, name);
        }

        [Fact]
        public void GetBytesKeepsJpegAndReencodesPng()
        {
            byte[] jpeg = Encode(Draw(20, 10, Color.Red), ImageFormat.Jpeg);
            byte[] png = Encode(Draw(20, 10, Color.Blue), ImageFormat.Png);
            // JPEG input comes back byte for byte, from a stream or from a path. PNG comes back as
            // JPEG, seen by the FF D8 start marker and the raw format, still 20 by 10.
            Assert.Equal(jpeg, ImageUtility.GetBytes(new MemoryStream(jpeg)));
            File.WriteAllBytes(PathOf("a.jpg"), jpeg);
            Assert.Equal(jpeg, ImageUtility.GetBytes(PathOf("a.jpg")));

            File.WriteAllBytes(PathOf("a.png"), png);
            byte[] converted = ImageUtility.GetBytes(PathOf("a.png"));
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, new[] { converted[0], converted[1] });
            using (Image image = Image.FromStream(new MemoryStream(converted)))
            {
                Assert.Equal(ImageFormat.Jpeg.Guid, image.RawFormat.Guid);
                Assert.Equal(new Size(20, 10), image.Size);
            }
        }

        [Fact]
        public void ContentTypesAndCodecs()
        {
            // Content types match in any case, pjpeg and x-png map to the standard names,
            // image/jpg still finds the JPEG codec, and an unknown type gives null.
            Assert.True(ImageUtility.IsImageContentType("IMAGE/X-PNG"));
            Assert.False(ImageUtility.IsImageContentType("text/html"));
            Assert.Equal("image/jpeg", ImageUtility.GetImageContentType("image/pjpeg"));
            Assert.Equal("image/png", ImageUtility.GetImageContentType("image/x-png"));
            Assert.Equal("image/gif", ImageUtility.GetImageContentType("Image/GIF"));
            Assert.Equal("image/jpeg", ImageUtility.GetImageCodecInfo("image/jpg").MimeType);
            Assert.Null(ImageUtility.GetImageCodecInfo("image/unknown"));
        }

        [Fact]
        public void GetNonPixelIndexedImageRedrawsIndexedImages()
        {
            Image indexed = new Bitmap(8, 6, PixelFormat.Format8bppIndexed);
            // An 8-bit indexed bitmap is redrawn as 32-bit ARGB at the same size; an image that is
            // already non-indexed comes back as the same object.
            Image copy = ImageUtility.GetNonPixelIndexedImage(indexed);
            Assert.Equal(PixelFormat.Format32bppArgb, copy.PixelFormat);
            Assert.Equal(new Size(8, 6), copy.Size);
            Assert.Same(copy, ImageUtility.GetNonPixelIndexedImage(copy));
        }

        [Fact]
        public void GetWaterImagePointPlacesOnTheGrid()
        {
            Size source = new Size(800, 600);
            Size water = new Size(200, 100);
            // Positions 1 to 9 form a 3 by 3 grid with margin 10. Position 5 is centred:
            // ((800-200)/2, (600-100)/2) = (300, 250). Position 9 is (800-200-10, 600-100-10) =
            // (590, 490), and 0 gives the origin.
            Assert.Equal(new Point(10, 10), ImageUtility.GetWaterImagePoint(source, water, 10, 1));
            Assert.Equal(new Point(300, 250), ImageUtility.GetWaterImagePoint(source, water, 10, 5));
            Assert.Equal(new Point(590, 490), ImageUtility.GetWaterImagePoint(source, water, 10, 9));
            Assert.Equal(new Point(0, 0), ImageUtility.GetWaterImagePoint(source, water, 10, 0));
        }

        [Fact]
        public void AddWaterMarkDrawsTextAndImage()
        {
            Font font = new Font(FontFamily.GenericSansSerif, 20);
            ImageUtility.AddWaterMark(Draw(100, 60, Color.White), Png, PathOf("text.png"), 90, "水印", font, Brushes.Black, new Point(0, 0));
            ImageUtility.AddWaterMark(Draw(100, 60, Color.White), Png, PathOf("image.png"), 90, Draw(10, 10, Color.Red), new Point(50, 30));
            ImageUtility.AddWaterMark(Draw(100, 60, Color.White), Png, PathOf("both.png"), 90, "水印", font, Brushes.Black, new Point(0, 0), Draw(10, 10, Color.Red), new Point(50, 30));
            ImageUtility.AddWaterMark(Draw(100, 60, Color.White), Png, PathOf("blank.png"), 90, " ", font, Brushes.Black, new Point(0, 0));

            // Text that is only whitespace writes no file at all.
            Assert.False(File.Exists(PathOf("blank.png")));
            using (Bitmap text = new Bitmap(PathOf("text.png")))
            using (Bitmap image = new Bitmap(PathOf("image.png")))
            using (Bitmap both = new Bitmap(PathOf("both.png")))
            {
                Assert.Equal(new Size(100, 60), text.Size);
                Assert.Equal(new Size(100, 60), image.Size);
                // Text drawn at the origin darkens some pixel in the top-left 50 by 40 area. The
                // red square placed at (50, 30) covers (55, 35) but not (45, 35).
                Assert.True(HasDarkPixel(text, 50, 40));
                Assert.False(HasDarkPixel(image, 100, 60));
                Assert.Equal(Color.Red.ToArgb(), image.GetPixel(55, 35).ToArgb());
                Assert.Equal(Color.White.ToArgb(), image.GetPixel(45, 35).ToArgb());
                Assert.True(HasDarkPixel(both, 50, 40));
                Assert.Equal(Color.Red.ToArgb(), both.GetPixel(55, 35).ToArgb());
            }
        }

        static bool HasDarkPixel(Bitmap bitmap, int width, int height)
        {
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    // GetBrightness is HSL lightness, so white is 1 and pure red 0.5; the red
                    // square never counts as dark, only the black text does.
                    if (bitmap.GetPixel(x, y).GetBrightness() < 0.3)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        [Theory]
        [InlineData(50, 0, false, 50, 25)]
        [InlineData(0, 20, false, 40, 20)]
        [InlineData(30, 30, false, 30, 30)]
        [InlineData(60, 40, false, 60, 40)]
        [InlineData(40, 80, false, 40, 80)]
        [InlineData(400, 0, true, 200, 100)]
        [InlineData(0, 300, true, 200, 100)]
        public void ZoomSavesTheTargetSize(int width, int height, bool isSaveWhenSmall, int savedWidth, int savedHeight)
        {
            // The source is 200 by 100. A zero side follows the ratio (50 wide gives 25 high, 20
            // high gives 40 wide), and two given sides are used as they are. With isSaveWhenSmall,
            // a target larger than the source (400 by 200, 600 by 300) saves at the original size.
            ImageUtility.Zoom(Draw(200, 100, Color.Green), Png, new Size(width, height), 90, PathOf("zoom.png"), isSaveWhenSmall);
            Assert.Equal(new Size(savedWidth, savedHeight), SizeOf(PathOf("zoom.png")));
        }
    }
}
