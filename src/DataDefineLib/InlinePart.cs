/*
 * Plain result types plus InlinePart, which preallocates every nested result array from each
 * camera's windows so inspection code can fill results by index. StartInspection and
 * InspectionDone switch a camera entry's flags around a run, and a poller can wait on
 * isInspectionDone.
 */
using iCamera;

namespace DataDefineLib
{
    public class MeasureResult
    {
        public double MeasureActualLength;
    }

    public class DefectResult
    {
        public int DefectCount;
        public double[] DefectArea;
    }

    public class WindowResult
    {
        public MeasureResult[] measureResultArr;
        public DefectResult[] defectResultArrCircleCell;
        public DefectResult[] defectResultArrRec2Cell;
    }

    public class CameraInspectionResult
    {
        public bool isCameraEnabled;
        public bool isInspectionSuccesed;
        public bool isInspectionDone;
        public WindowResult[] windowResultArr;
    }

    /// <summary>
    /// A board's record: one inspection result per camera, each with one entry per window.
    /// </summary>
    public class InlinePart
    {
        public CameraInspectionResult[] InspectionResultArr;

        /// <summary>
        /// Sizes the results from each camera's windows, in camera order.
        /// </summary>
        public InlinePart(params InspectionWindow[][] CameraWindows)
        {
            // One entry per argument in order, so new InlinePart(w, w) gives two camera entries.
            InspectionResultArr = new CameraInspectionResult[CameraWindows.Length];
            for (int camera = 0; camera < CameraWindows.Length; camera++)
            {
                // A null camera argument still gets an entry, with zero window results.
                InspectionWindow[] windows = CameraWindows[camera] ?? new InspectionWindow[0];
                InspectionResultArr[camera] = new CameraInspectionResult();
                InspectionResultArr[camera].windowResultArr = new WindowResult[windows.Length];
                for (int i = 0; i < windows.Length; i++)
                {
                    WindowResult window = new WindowResult();
                    // Each array is sized by its list's count: a window with 2 measurements, 1
                    // circle cell and 0 rectangle cells gets arrays of length 2, 1 and 0.
                    window.measureResultArr = NewArray<MeasureResult>(windows[i].MeasureList.Count);
                    window.defectResultArrCircleCell = NewArray<DefectResult>(windows[i].CellInspectionCircleList.Count);
                    window.defectResultArrRec2Cell = NewArray<DefectResult>(windows[i].CellInspectionRec2List.Count);
                    InspectionResultArr[camera].windowResultArr[i] = window;
                }
            }
        }

        /// <summary>
        /// Fills every slot with a new instance, so no element is left null.
        /// </summary>
        private static T[] NewArray<T>(int count) where T : new()
        {
            T[] arr = new T[count];
            for (int i = 0; i < count; i++)
                arr[i] = new T();
            return arr;
        }

        /// <summary>
        /// Marks the camera's entry as running.
        /// </summary>
        public void StartInspection(int CameraIndex)
        {
            // Clearing both flags means a done flag left from an earlier run is not read as this
            // run's; a camera index outside the array throws.
            InspectionResultArr[CameraIndex].isCameraEnabled = true;
            InspectionResultArr[CameraIndex].isInspectionSuccesed = false;
            InspectionResultArr[CameraIndex].isInspectionDone = false;
        }

        /// <summary>
        /// Marks the camera's entry as done, its results filled in.
        /// </summary>
        public void InspectionDone(int CameraIndex)
        {
            // Success is set together with done; nothing in this class marks a run as failed.
            InspectionResultArr[CameraIndex].isInspectionSuccesed = true;
            InspectionResultArr[CameraIndex].isInspectionDone = true;
        }
    }
}
