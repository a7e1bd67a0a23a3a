/*
 * Builds a test window around two VisionCamera objects: the large panel hosts camera 0's live and
 * setting views, and the small panel shows camera 1's results. The part and window fields are
 * shared by every button, and the setting views may replace them through ref and out arguments.
 * Each setting action frees the panel, runs a camera view and then brings back the live view.
 * Inspect runs a synchronous and an asynchronous inspection on each camera against one InlinePart
 * record, polls that record's done flag, and prints one summary line per camera.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DataDefineLib;
using iCamera;

namespace iCameraExample
{
    /// <summary>
    /// Plays the part of the host program: camera 0 sees the board with the part, camera 1 the
    /// same board without it. The buttons run the library's main flow; Inspect writes each
    /// camera's window results to the console.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// The array index doubles as the camera index given to AsyncInspectPart and as the index
        /// into the record's results, which Inspect sizes with two entries, so indexes 0 and 1 both
        /// exist there.
        /// </summary>
        private readonly VisionCamera[] cameras = { new VisionCamera(0), new VisionCamera(1) };
        private readonly Panel panel = new Panel { Location = new Point(10, 10), Size = new Size(640, 480) };
        private readonly Panel resultPanel = new Panel { Location = new Point(660, 10), Size = new Size(320, 240) };
        private readonly FlowLayoutPanel buttons = new FlowLayoutPanel { Location = new Point(660, 260), Size = new Size(320, 230) };
        private PartPO part = new PartPO { Name = "Part1" };
        /// <summary>
        /// Button handlers read this field when clicked rather than when built, so once Draw window
        /// replaces it through out, later measurements, cells and inspections use the new window.
        /// </summary>
        private InspectionWindow window = new InspectionWindow { PartName = "Part1", Roi = new iRectangle1 { iRow = 120, iCol = 160, iWidth = 120, iHeight = 100 } };

        public MainForm()
        {
            Text = "iCamera example";
            ClientSize = new Size(990, 500);
            Controls.AddRange(new Control[] { panel, resultPanel, buttons });
            // The ref argument lets the teach view hand back a different PartPO object, which then
            // replaces the field for all later buttons.
            AddButton("Teach part", () => Setting(() => cameras[0].SetPart(panel, false, ref part)));
            AddButton("Teach reversed", () => Setting(() => cameras[0].SetPart(panel, true, ref part)));
            AddButton("Save part", () => Console.WriteLine("save " + part.Name + ": " + part.SavePart()));
            AddButton("Load parts", LoadParts);
            // An empty array is passed as the other windows, and the drawn result is assigned
            // straight back to the field.
            AddButton("Draw window", () => Setting(() => cameras[0].SetRoi(panel, new InspectionWindow[0], window, out window)));
            AddButton("Add measurement", () =>
            {
                // The new name follows the count before the add, so the first measurement is M0
                // and the second M1; Count - 1 after the add is the index of the item just added.
                window.MeasureList.Add(new MeasureRec2MinMax("M" + window.MeasureList.Count));
                Setting(() => cameras[0].SetMeasureRec2(window, part, window.MeasureList.Count - 1, w => Console.WriteLine("measurement saved")));
            });
            AddButton("Add defect cell", () =>
            {
                // As with measurements, Count - 1 after the add addresses the cell just appended.
                window.CellInspectionCircleList.Add(new CellInspectionParCircleRoi());
                Setting(() => cameras[0].SetRec2CircleInspection(false, window, part, window.CellInspectionCircleList.Count - 1, w => Console.WriteLine("defect cell saved")));
            });
            AddButton("Inspect", Inspect);
            AddButton("Live", Live);
            // The live view first starts when the form is shown, not in the constructor.
            Shown += (sender, e) => Live();
        }

        private void AddButton(string text, Action action)
        {
            var button = new Button { Text = text, Size = new Size(150, 28) };
            button.Click += (sender, e) => action();
            buttons.Controls.Add(button);
        }

        /// <summary>
        /// Frees the panel for a setting view, runs it, then goes back to the live view.
        /// </summary>
        private void Setting(Action action)
        {
            ClearPanel(panel);
            action();
            // Live clears the panel again, so any view the action left there is disposed before
            // the live view goes in.
            Live();
        }

        private void Live()
        {
            ClearPanel(panel);
            cameras[0].SetRoiShowWnd(panel, new[] { window });
        }

        /// <summary>
        /// Disposes the views in a panel, which stops their loops.
        /// </summary>
        private static void ClearPanel(Panel target)
        {
            // ToList takes a copy because disposing a control removes it from its parent's
            // Controls collection, and that would break enumeration of the live collection.
            foreach (Control view in target.Controls.Cast<Control>().ToList())
                view.Dispose();
        }

        private void LoadParts()
        {
            List<PartPO> parts = PartManager.Instance.ReadParts();
            Console.WriteLine("parts: " + string.Join(", ", parts.Select(p => p.Name)));
            // Matching is by name only; if the read list is empty or has no such name, the current
            // part is kept.
            PartPO loaded = parts.FirstOrDefault(p => p.Name == part.Name);
            if (loaded != null)
                part = loaded;
        }

        private void Inspect()
        {
            var windows = new[] { window };
            var parts = new[] { part };
            // The same windows array serves both cameras, so each camera entry gets one
            // WindowResult sized by this window's lists.
            var record = new InlinePart(windows, windows);
            for (int camera = 0; camera < cameras.Length; camera++)
            {
                // Camera 0 draws into the main panel and camera 1 into the result panel.
                ClearPanel(camera == 0 ? panel : resultPanel);
                cameras[camera].SetResltWnd(camera == 0 ? panel : resultPanel);
                iPt[] pts;
                double[] angle, score;
                bool[] ok, mix;
                List<double[]> lengths;
                // The synchronous call fills the out arrays with one entry per window, and the
                // printout reads entry 0 of each.
                cameras[camera].InspectPartPO(windows, parts, out pts, out angle, out ok, out mix, out score, out lengths);
                cameras[camera].AsyncInspectPart(windows, parts, camera, ref record);
                // Polls every 10 ms for at most 300 rounds, about 3 s, and stops early once the
                // camera's done flag is set; on timeout it goes on and prints whatever the record
                // holds.
                for (int i = 0; i < 300 && !record.InspectionResultArr[camera].isInspectionDone; i++)
                    Thread.Sleep(10);
                WindowResult result = record.InspectionResultArr[camera].windowResultArr[0];
                // Status text: OK if ok, otherwise "NG mixed" when mix is set, else "NG reversed".
                // A null lengths entry prints as an empty list. Defect counts come from the async
                // record, and all other values come from the sync call.
                Console.WriteLine("camera {0} window {1}: {2} at ({3:0.0}, {4:0.0}) angle {5:0.0} score {6:0.00}; lengths [{7}]; defects circle [{8}] rectangle [{9}]",
                    camera, window.PartName, ok[0] ? "OK" : (mix[0] ? "NG mixed" : "NG reversed"), pts[0].iRow, pts[0].iCol, angle[0], score[0],
                    string.Join(", ", (lengths[0] ?? new double[0]).Select(l => l.ToString("0.00"))),
                    string.Join(", ", result.defectResultArrCircleCell.Select(d => d.DefectCount)),
                    string.Join(", ", result.defectResultArrRec2Cell.Select(d => d.DefectCount)));
            }
        }

        /// <summary>
        /// WinForms needs a single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            Application.Run(new MainForm());
        }
    }
}
