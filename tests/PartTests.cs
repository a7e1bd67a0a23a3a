/*
 * Tests that parts taught from made board images are found again when shifted and turned but not
 * when reversed, that they survive saving, listing, reading and deleting through PartManager, and
 * that MeasureRec2MinMax returns a bright bar's two outer edges. Teach builds each part from two
 * frames with the part at the same centre, one turned 180 degrees, and fills the positive and
 * opposite shape and NCC models from the same window. The first two tests reuse that part. The
 * save test first makes a new empty temp folder the process's current folder.
 */
using System;
using System.IO;
using System.Linq;
using HalconDotNet;
using Xunit;

namespace iCamera.Tests
{
    public class PartTests
    {
        /// <summary>
        /// An 80 x 60 window at the part's centre (120, 160); the part image cut from it reads back
        /// as 81 x 61.
        /// </summary>
        private static readonly iRectangle1 TeachRoi = new iRectangle1 { iRow = 120, iCol = 160, iWidth = 80, iHeight = 60 };
        /// <summary>
        /// A larger window around the same point, so parts moved up to 10 pixels still fall inside
        /// it.
        /// </summary>
        private static readonly iRectangle1 SearchRoi = new iRectangle1 { iRow = 120, iCol = 160, iWidth = 300, iHeight = 220 };

        /// <summary>
        /// A part taught from a frame with the part at (120, 160), as SetPart does.
        /// </summary>
        internal static PartPO Teach(string name)
        {
            HObject img = TestImages.ToHObject(TestImages.Board(120, 160, 0));
            // The same part turned 180 degrees, giving the models for the part's reversed side.
            HObject opposite = TestImages.ToHObject(TestImages.Board(120, 160, 180));
            var part = new PartPO { Name = name };
            HObject template, unused;
            // Only the shape model's template is kept, and it becomes PartImg; the NCC templates
            // go to the discarded out variable.
            Assert.True(BaseAction.Instance.CreateShapeModel(img, TeachRoi, out part.PositiveShapeModel, out template));
            Assert.True(BaseAction.Instance.CreateNccModel(img, TeachRoi, out part.PositiveNccModel, out unused));
            Assert.True(BaseAction.Instance.CreateShapeModel(opposite, TeachRoi, out part.OppositeShapeModel, out unused));
            Assert.True(BaseAction.Instance.CreateNccModel(opposite, TeachRoi, out part.OppositeNccModel, out unused));
            part.PartImg = template;
            return part;
        }

        [Fact]
        public void TaughtPartIsFoundShiftedAndTurnedButNotReversed()
        {
            PartPO part = Teach("P1");
            HObject turned = TestImages.ToHObject(TestImages.Board(130, 150, 10));
            HObject reversed = TestImages.ToHObject(TestImages.Board(130, 150, 190));
            // Both model kinds must pass the same checks; the last FindModel argument chooses a
            // shape or an NCC search.
            foreach (bool isShape in new[] { true, false })
            {
                HTuple model = isShape ? part.PositiveShapeModel : part.PositiveNccModel;
                double row, col, angle, score;
                // The part sits 10 rows lower, 10 columns further left and turned 10 degrees, so
                // the expected row is 130, column 150 and angle 10, each within one.
                Assert.True(BaseAction.Instance.FindModel(model, turned, SearchRoi, 0.5, out row, out col, out angle, out score, isShape));
                Assert.InRange(row, 129, 131);
                Assert.InRange(col, 149, 151);
                Assert.InRange(angle, 9, 11);
                Assert.InRange(score, 0.7, 1);
                // At 190 degrees the part is the 10-degree frame reversed, so the positive model
                // must not match, and a failed search reports a score of 0.
                Assert.False(BaseAction.Instance.FindModel(model, reversed, SearchRoi, 0.5, out row, out col, out angle, out score, isShape));
                Assert.Equal(0, score);
            }
        }

        [Fact]
        public void SavedPartIsListedReadBackFoundAndDeleted()
        {
            // Starts from an empty folder, so the part list afterwards holds only this part.
            Directory.SetCurrentDirectory(TestFolder.Make());
            PartPO part = Teach("P2");
            Assert.True(part.SavePart());
            Assert.Equal(new[] { "P2" }, PartManager.Instance.GetPartNames());
            Assert.True(PartManager.Instance.IsPartExsit("P2"));
            PartPO read;
            Assert.True(PartManager.Instance.ReadPart("P2", out read));
            Assert.Equal("P2", read.Name);
            double row, col, angle, score;
            // Read-back shape model: the part at (110, 170), turned -5 degrees, must be found at
            // row 110 within one.
            HObject img = TestImages.ToHObject(TestImages.Board(110, 170, -5));
            Assert.True(BaseAction.Instance.FindModel(read.PositiveShapeModel, img, SearchRoi, 0.5, out row, out col, out angle, out score, true));
            Assert.InRange(row, 109, 111);
            // The opposite NCC model, taught at 180 degrees, must find the part at 175 degrees and
            // column 170 within one.
            Assert.True(BaseAction.Instance.FindModel(read.OppositeNccModel, TestImages.ToHObject(TestImages.Board(110, 170, 175)), SearchRoi, 0.5, out row, out col, out angle, out score, false));
            Assert.InRange(col, 169, 171);
            Assert.Single(PartManager.Instance.ReadParts());
            System.Drawing.Image partImage;
            Assert.True(PartManager.Instance.GetPartImage("P2", out partImage));
            Assert.Equal(new System.Drawing.Size(81, 61), partImage.Size);
            // After deletion, the part is gone from the list and can no longer be read.
            Assert.True(PartManager.Instance.DeletePart("P2"));
            Assert.Empty(PartManager.Instance.GetPartNames());
            Assert.False(PartManager.Instance.ReadPart("P2", out read));
        }

        [Fact]
        public void MeasureGivesTheBarsTwoExtremeEdgesAlongRowsOrColumns()
        {
            // A bright bar over rows 80..119 and columns 70..129 on a dark image.
            var data = new byte[200 * 200];
            // The bar's edges lie between rows 79 and 80 and rows 119 and 120, which is why each
            // expected edge may fall on either row.
            for (int r = 80; r < 120; r++)
                for (int c = 70; c < 130; c++)
                    data[r * 200 + c] = 200;
            HObject img = TestImages.ToHObject(data, 200, 200);
            var measure = new MeasureRec2MinMax("bar");
            // Main axis at 90 degrees runs along the rows.
            measure.Rec2 = new iRectangle2 { iRow = 0, iCol = 0, iWidth = 40, iHeight = 5, Angle = 90 };
            iPt[] pts;
            // Placed at (100, 100), it is 40 long on each side, spanning rows 60 to 140, so both
            // bar edges fall inside it.
            Assert.True(measure.Measure(100, 100, 0, img, out pts));
            Assert.InRange(pts[0].iRow, 79, 80);
            Assert.InRange(pts[1].iRow, 119, 120);
            Assert.InRange(pts[1].iRow - pts[0].iRow, 39.5, 40.5);
            // The same rectangle turned by the part's -90 degrees runs along the columns.
            measure.MeasurePar.XDirection = true;
            // The part's -90 degrees added to the rectangle's 90 lays it along the columns, so the
            // edges sit at columns 70 and 130.
            Assert.True(measure.Measure(100, 100, -90, img, out pts));
            Assert.InRange(pts[0].iCol, 69, 70);
            Assert.InRange(pts[1].iCol, 129, 130);
            // At column 20 the rectangle misses the bar, which covers columns 70 to 129, so there
            // are no edges and Measure fails.
            Assert.False(measure.Measure(100, 20, 0, img, out pts));
        }
    }
}
