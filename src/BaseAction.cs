/*
 * Wraps HALCON template matching behind one shared instance that is created lazily.
 * CreateShapeModel or CreateNccModel trains a model from a center-based rectangle of an image.
 * FindModel later searches a rectangle of another image with a model of the same kind. Training
 * and search use the same fixed rotation window held in the instance fields, so a model is only
 * searched over the angles it was trained for. Errors are reported through the bool result, with
 * zeroed or null outputs.
 */
using System;
using HalconDotNet;
namespace iCamera
{
    class BaseAction
    {
        private static BaseAction obj = null;
        /// <summary>
        /// Half-width of the rotation window: 15 degrees in radians, about 0.2618.
        /// </summary>
        private double baseAngle ;
        private double angleStart;
        private double angleExtent;
        private BaseAction()
        {
            baseAngle = 15 / 180.0 * Math.PI;
            // The window is symmetric: it starts at -15 degrees and extends 30 degrees, so it
            // covers -15 to +15.
            angleStart = -baseAngle;
            angleExtent = baseAngle * 2;
        }
        public static BaseAction Instance
        {
            get
            {
                // The instance is created on first access and reused for every later call.
                if (obj == null)
                    obj = new BaseAction();
                return obj;
            }
        }
        public void Initial()
        {
        }

        public bool CreateShapeModel(HObject img, iRectangle1 roi, out HTuple ShapeModel, out HObject ModelImage)
        {
            try
            {
                HObject Obj,objModelImage;
                // The ROI is center-based: center row 100 with height 40 gives rows 80 to 120, and
                // the model is trained only on pixels inside it.
                HOperatorSet.GenRectangle1(out Obj, roi.iRow - roi.iHeight / 2, roi.iCol - roi.iWidth / 2, roi.iRow + roi.iHeight / 2, roi.iCol + roi.iWidth / 2);
                HOperatorSet.ReduceDomain(img, Obj, out objModelImage);
                // Pyramid levels, angle step, optimization and contrast are left to HALCON's
                // automatic choice; only the angle range is fixed.
                HOperatorSet.CreateShapeModel(objModelImage, "auto", angleStart, angleExtent, "auto", "auto", "use_polarity", "auto", "auto", out ShapeModel);
                // ModelImage is the training image cut down to the ROI, suitable for showing the
                // template.
                HOperatorSet.CropDomain(objModelImage, out ModelImage);
                return true;
            }
            catch
            {
                ModelImage = null;
                ShapeModel = null;
                return false;
            }
        }
        public bool CreateNccModel(HObject img, iRectangle1 roi, out HTuple NccModel, out HObject ModelImage)
        {
            try
            {
                HObject Obj, objModelImage;
                HOperatorSet.GenRectangle1(out Obj, roi.iRow - roi.iHeight / 2, roi.iCol - roi.iWidth / 2, roi.iRow + roi.iHeight / 2, roi.iCol + roi.iWidth / 2);
                HOperatorSet.ReduceDomain(img, Obj, out objModelImage);
                // Same ROI and angle window as the shape model, but an NCC model matches on
                // gray-value correlation instead of edges.
                HOperatorSet.CreateNccModel(objModelImage, "auto", angleStart, angleExtent, "auto", "use_polarity", out NccModel);
                HOperatorSet.CropDomain(objModelImage, out ModelImage);
                return true;
            }
            catch
            {
                ModelImage = null;
                NccModel = null;
                return false;
            }
        }
        public bool FindModel(HTuple model, HObject bimg, iRectangle1 roi, double minScore,out double iRow,out double iCol,out double iAngle, out double score,bool IsShapeModel)
        {
            iRow = 0;
            iCol = 0;
            score = 0;
            iAngle = 0;
            // The outputs are zeroed first, so every false return leaves 0 in all of them.
            if (model == null || bimg == null)
                return false;
            HObject Roi = roi.GetRectangle1();
            try
            {
                HObject reduceImg;
                // ReduceDomain keeps the image coordinate system, so the returned row and column
                // are in full-image pixels, not relative to the ROI.
                HOperatorSet.ReduceDomain(bimg, Roi, out reduceImg);
                HTuple Angle, score_T;
                HTuple iRow_T, iCol_T;
                if(IsShapeModel)
                {
                    // Finds at most one match with score >= minScore, using least-squares subpixel
                    // refinement and greediness 0.9; 0 levels means the levels stored in the
                    // model.
                    HOperatorSet.FindShapeModel(reduceImg, model, angleStart, angleExtent, minScore, 1, 0.1, "least_squares", 0, 0.9, out iRow_T, out iCol_T, out Angle, out score_T);
                }
                else
                {
                    HOperatorSet.FindNccModel(reduceImg, model, angleStart, angleExtent, minScore, 1, 0.1, "true", 0, out iRow_T, out iCol_T, out Angle, out score_T);
                }
                // An empty result means no match reached minScore.
                if (score_T.TupleLength() <= 0)
                    return false;
                iRow = iRow_T.D;
                iCol = iCol_T.D;
                // HALCON returns radians, so 0.1 rad becomes about 5.73 degrees here.
                iAngle = Angle.D * 180 /Math.PI;
                score = score_T.D;
                return true;
            }
            catch (Exception ee)
            {
                string s = ee.Message;
                iRow = 0;
                iCol = 0;
                score = 0;
                iAngle = 0;
                return false;
            }
        }
    }
}
