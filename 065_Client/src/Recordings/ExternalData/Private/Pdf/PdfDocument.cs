using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using Client.Properties;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Shapes;
using MigraDocCore.DocumentObjectModel.MigraDoc.DocumentObjectModel.Shapes;

namespace Client.Recordings.ExternalData.Private.Pdf
{
    /// <summary>
    /// A class for building a pdf document. 
    /// </summary>
    internal sealed class PdfDocument
    {
        private const int ExtraMarginWidth = 10;
        private const string ImageHeight = "2.3cm";
        private const string NormalStyle = "Normal";
        private const char PageNumberDelimiter = '/';
        private readonly DateTime creationTimeStamp;
        private readonly MigraDocCore.DocumentObjectModel.Document document;
        private readonly MigraDocCore.DocumentObjectModel.Font font;

        /// <summary>
        /// MigraDocCore reads the images of the document (banner, table cells) through the decoder set here.
        /// </summary>
        static PdfDocument()
        {
            if (ImageSource.ImageSourceImpl == null)
            {
                ImageSource.ImageSourceImpl = new PdfSharpCore.Utils.ImageSharpImageSource<SixLabors.ImageSharp.PixelFormats.Rgba32>();
            }
        }

        public PdfDocument(MigraDocCore.DocumentObjectModel.Font font)
        {
            this.font = font;
            // The time is captured once, in UTC, so every page footer shows the same creation
            // time.
            creationTimeStamp = DateTime.UtcNow;
            document = new MigraDocCore.DocumentObjectModel.Document();
            // This also adds the first section. CreateHeader, AddTable and the footer all depend
            // on it through LastSection and Sections.
            document.Add(SetupDocumentStyle());
        }

        /// <summary>
        /// Adding a header to the document such as a image banner at the top of the page.
        /// </summary>
        public void CreateHeader()
        {
            var image = document.LastSection.Headers.Primary.AddImage(ImageToImageSource(Resources.TopBanner));
            // With the aspect ratio locked, only the height is fixed and the width follows from
            // it.
            image.Height = ImageHeight;
            image.LockAspectRatio = true;
            image.RelativeVertical = RelativeVertical.Line;
            image.RelativeHorizontal = RelativeHorizontal.Margin;
            image.Top = ShapePosition.Top;
            image.Left = ShapePosition.Right;
            // TopBottom wrapping keeps header text from flowing beside the banner.
            image.WrapFormat.Style = WrapStyle.TopBottom;
        }

        public void AddTable(PdfTable pdfTable)
        {
            document.LastSection.Add(pdfTable.ConvertToTable());
        }

        /// <summary>
        /// Iterates all the pages and adds the footer with the page number and
        /// a timestamp of the creation of the document.
        /// </summary>
        public void CreateFooter()
        {
            foreach (Section section in document.Sections)
            {
                CreatePageNumberAndTimeStamp(section);
            }
        }

        /// <summary>
        /// Converts it to a MigraDocCore.DocumentObjectModel.Document 
        /// Converting to a PdfDocument is very expensive and 
        /// rendering the document is VERY VERY VERY VERY very expensive.
        /// </summary>
        public MigraDocCore.DocumentObjectModel.Document ConvertToDocument()
        {
            return document;
        }

        /// <summary>
        /// The actuall content width, collides with the column width and
        /// </summary>
        /// <returns>The width in points</returns>
        public double PageContentWidth()
        {

            // This subtracts both margins plus 10 pt of slack from the page dimension. Callers
            // treat the result as points.
            Unit width = document.DefaultPageSetup.LeftMargin +
                                document.DefaultPageSetup.RightMargin + Unit.FromPoint(ExtraMarginWidth);
            return document.DefaultPageSetup.PageHeight.Point - width.Point;
        }

        private void CreatePageNumberAndTimeStamp(Section section)
        {
            var pageTableForPageNumbering = new Paragraph();
            // Existing tab stops are cleared first so a right tab at the content width is the only
            // one. The text after AddTab then lands at the right edge.
            section.Footers.Primary.Format.TabStops.ClearAll();
            section.Footers.Primary.Format.AddTabStop(PageContentWidth(), TabAlignment.Right);

            pageTableForPageNumbering.Format.Alignment = ParagraphAlignment.Left;
            pageTableForPageNumbering.AddText(creationTimeStamp.ToLocalTime().ToString(CultureInfo.CurrentCulture));
            pageTableForPageNumbering.AddTab();
            // The page field and the page count field are filled in at render time, giving text
            // such as "3 / 12".
            pageTableForPageNumbering.AddPageField();
            pageTableForPageNumbering.AddSpace(1);
            pageTableForPageNumbering.AddChar(PageNumberDelimiter);
            pageTableForPageNumbering.AddSpace(1);
            pageTableForPageNumbering.AddNumPagesField();
            section.Footers.Primary.Add(pageTableForPageNumbering);
            // The even-page footer gets a clone, so each footer owns its own paragraph.
            section.Footers.EvenPage.Add(pageTableForPageNumbering.Clone());

        }

        private Style SetupDocumentStyle()
        {
            // A clone of the default setup is changed to landscape Letter with a 5 mm header
            // distance, and is applied only to the new section.
            PageSetup pageSetup = document.DefaultPageSetup.Clone();
            pageSetup.PageFormat = PageFormat.Letter;
            pageSetup.Orientation = Orientation.Landscape;
            pageSetup.HeaderDistance = PdfSharpCore.Drawing.XUnit.FromMillimeter(5).Millimeter;
            // Adding an empty section for the page setup
            document.AddSection().PageSetup = pageSetup;

            // The Normal style takes the font size as it is now, before any shrinking in PdfTable.
            Style style = document.Styles[NormalStyle];
            style.Font.Name = font.Name;
            style.Font.Size = font.Size;
            return style;
        }

        private static ImageSource.IImageSource ImageToImageSource(Bitmap img)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                img.Save(ms, ImageFormat.Png);
                var data = ms.ToArray();
                return ImageSource.FromBinary("TopBanner", () => data);
            }
        }
    }
}
