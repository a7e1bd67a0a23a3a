using System.Collections.Generic;
using HalconDotNet;

namespace iCamera
{
    /// <summary>
    /// One inspection window: where a part is looked for, and the measurements and defect cells
    /// placed relative to the part's found pose.
    /// </summary>
    public class InspectionWindow
    {
        public string PartName;
        public iRectangle1 Roi;
        public double MinScore;
        public List<MeasureRec2MinMax> MeasureList;
        public List<CellInspectionParCircleRoi> CellInspectionCircleList;
        public List<CellInspectionParRec2Roi> CellInspectionRec2List;
        public InspectionWindow()
        {
            PartName = "";
            Roi = new iRectangle1(true);
            MinScore = 0.5;
            MeasureList = new List<MeasureRec2MinMax>();
            CellInspectionCircleList = new List<CellInspectionParCircleRoi>();
            CellInspectionRec2List = new List<CellInspectionParRec2Roi>();
        }
        /// <summary>
        /// Looks for the positive orientation, then for the opposite one; the first found gives
        /// the pose and score. OK when the positive orientation is found and its NCC model also
        /// matches; reversed (not mixed) when the opposite one is found and its NCC model matches;
        /// mixed when the found orientation's NCC model does not match, or nothing is found (score
        /// 0 at 0,0).
        /// </summary>
        public void InspectPart(PartPO Part, HObject img, out bool IsPartOk, out bool IsPartMix, out iPt Pt, out double Angle, out double Score)
        {
            IsPartOk = false;
            IsPartMix = true;
            Pt = new iPt(0, 0);
            Angle = 0;
            Score = 0;
            double iRow, iCol, iAngle, score, nccRow, nccCol, nccAngle, nccScore;
            bool bIsPositive = true;
            if (!BaseAction.Instance.FindModel(Part.PositiveShapeModel, img, Roi, MinScore, out iRow, out iCol, out iAngle, out score, true))
            {
                bIsPositive = false;
                if (!BaseAction.Instance.FindModel(Part.OppositeShapeModel, img, Roi, MinScore, out iRow, out iCol, out iAngle, out score, true))
                    return;
            }
            Pt = new iPt(iRow, iCol);
            Angle = iAngle;
            Score = score;
            HTuple NccModel = bIsPositive ? Part.PositiveNccModel : Part.OppositeNccModel;
            bool bIsNccFound = BaseAction.Instance.FindModel(NccModel, img, Roi, MinScore, out nccRow, out nccCol, out nccAngle, out nccScore, false);
            IsPartMix = !bIsNccFound;
            IsPartOk = bIsPositive && bIsNccFound;
        }
    }
}
