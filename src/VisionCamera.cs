/*
 * Wraps one camera for a HALCON-based part inspection station: it opens the camera with a stored
 * shutter value, streams frames into vision windows hosted in WinForms panels, lets the user drag
 * ROIs and capture NCC and shape models, and inspects parts on captured frames. The setup methods
 * share SetWindow, and the live views and result view share CurrentWindow and ResltWindow.
 * InspectPartPO draws into SetWindow in debug mode and into ResltWindow otherwise, so a result
 * window must exist before any non-debug inspection. A triggered run goes StartInspection, then a
 * background capture task that queues DoInspection once per frame, then WaitForInspectionDone,
 * then GetInspectionResult; BreakInspection ends a run early. GetImageLock serialises frame grabs
 * between the live views and the capture task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HalconDotNet;
using System.Drawing;
using DataDefineLib;
using ControlLib;
using System.Threading;
using System.Threading.Tasks;
using BaseFunction;
namespace iCamera
{
	public class VisionCamera
	{
		#region SET
		#region INSPECTION
		/// <summary>
		/// Upper bound on TimeOutCount in the per-frame poll loop of StartWaitForTrig.
		/// </summary>
		private const int TRIG_TIME_OUT_MILLISEC = 3000;

		/// <summary>
		/// Window for interactive setup: ROI drawing, model capture, and cell and measure tuning.
		/// Each setup method disposes the previous one and makes a new one, and debug inspection
		/// draws here.
		/// </summary>
		private BaseVisionWindow SetWindow;

		/// <summary>
		/// Live-view window made by SetRoiShowWnd and SetCurrentWnd; it is disposed when a result
		/// window is set up.
		/// </summary>
		private BaseVisionWindow CurrentWindow;

		/// <summary>
		/// Target of non-debug inspection and MeasurePos drawing; it is disposed whenever a live
		/// view is set up.
		/// </summary>
		private BaseVisionWindow ResltWindow;

		private HCamera Camera;

		/// <summary>
		/// Image size reported by OpenCamera, used to size every vision window this class creates.
		/// </summary>
		private int iWidth;
		private int iHeight;

		private string CameraName;

		private CameraPar CameraPar;
		protected int CameraIndex;

		/// <summary>
		/// Set from the result of OpenCamera and set to true by any successful GetImage; the
		/// capture task ends a run when it reads false.
		/// </summary>
		private bool IsCameraWorking;

		/// <summary>
		/// Lets the user move and resize one inspection window's ROI over live frames while the
		/// other windows' ROIs are drawn in red for reference. It blocks the caller while pumping
		/// WinForms messages. A right click returns OrgWnd with Roi set to the edited roi. If the
		/// window's end action runs first, OrgWnd is returned without that assignment.
		/// </summary>
		public void SetRoi(System.Windows.Forms.Panel panel, InspectionWindow[] InitialWnd, InspectionWindow OrgWnd, out InspectionWindow WndOut)
		{
			iRectangle1 roi = OrgWnd.Roi;
			bool IsSetting = true;
			bool bIsRoiSetting = false;
			bool bIsDone = false;

			if (SetWindow != null)
			{
				SetWindow.Dispose();
			}
			SetWindow = new ControlLib.BaseVisionWindow(iWidth, iHeight);
			FixVisionWindowToPanel(panel, SetWindow);
			double OrgMouseRow = 0, OrgMouseCol = 0;
			double orgWidth = 0, orgHeight = 0;
			// A left press moves the ROI centre (iRow/iCol, which the drawing code treats as the
			// centre) to the click point. It also records the press point and the current size so
			// that later moves resize relative to them. A right press ends editing.
			SetWindow.HMouseDown += (sender, e) =>
			{
				if (e.Button == System.Windows.Forms.MouseButtons.Left)
				{
					roi.iRow = e.Y;
					roi.iCol = e.X;
					OrgMouseRow = e.Y;
					OrgMouseCol = e.X;
					orgWidth = roi.iWidth;
					orgHeight = roi.iHeight;
					bIsRoiSetting = true;
				}
				else if (e.Button == System.Windows.Forms.MouseButtons.Right)
				{
					bIsDone = true;
				}
			};

			SetWindow.HMouseMove += (sender, e) =>
			{
				if (e.Button == System.Windows.Forms.MouseButtons.Left)
				{
					if (bIsRoiSetting)
					{
						// Size grows by the drag distance from the press point. For example, width
						// 10 pressed at column 100 and dragged to column 130 gives width 40.
						// Math.Max keeps both sides at least 1 when the drag goes up or left past
						// the start.
						double w = orgWidth + e.X - OrgMouseCol;
						double h = orgHeight + e.Y - OrgMouseRow;
						roi.iHeight = Math.Max(1, h);
						roi.iWidth = Math.Max(1, w);
					}
				}
			};

			SetWindow.HMouseUp += (sender, e) =>
			{
				if (e.Button == System.Windows.Forms.MouseButtons.Left)
				{
					bIsRoiSetting = false;
				}
			};

			// Leaving the window ends the drag, so moving back in with the button still held does
			// not keep resizing.
			SetWindow.MouseLeave += (sender, e) =>
			{
				bIsRoiSetting = false;
			};

			Task ShowTask = null;
			SetWindow.SetStartAction(() =>
			{
				// The render loop runs on its own task until IsSetting drops. Each pass grabs a
				// frame, draws the reference ROIs and the edited ROI, and repaints, with no sleep
				// between passes.
				ShowTask = new Task(() =>
				{
					while (IsSetting)
					{
						HObject img;
						if (GetImage(out img))
						{
							SetWindow.AddViewObj(img);
						}
						Parallel.For(0, InitialWnd.Length, i =>
						{
							SetWindow.AddViewObj(InitialWnd[i].Roi.GetRectangle1());
							SetWindow.AddString(InitialWnd[i].PartName, InitialWnd[i].Roi.iRow - InitialWnd[i].Roi.iHeight / 2, InitialWnd[i].Roi.iCol - InitialWnd[i].Roi.iWidth / 2, "red");
						});
						HObject result;
						result = roi.GetRectangle1();
						// Four radius-6 circles at the ROI corners are cut out of the rectangle
						// and then drawn on their own, so the corners show as separate marks.
						HObject[] inner = new HObject[4];
						HOperatorSet.GenCircle(out inner[0], roi.iRow - roi.iHeight / 2, roi.iCol - roi.iWidth / 2, 6);
						HOperatorSet.GenCircle(out inner[1], roi.iRow - roi.iHeight / 2, roi.iCol + roi.iWidth / 2, 6);
						HOperatorSet.GenCircle(out inner[2], roi.iRow + roi.iHeight / 2, roi.iCol + roi.iWidth / 2, 6);
						HOperatorSet.GenCircle(out inner[3], roi.iRow + roi.iHeight / 2, roi.iCol - roi.iWidth / 2, 6);
						HOperatorSet.Difference(result, inner[0], out result);
						HOperatorSet.Difference(result, inner[1], out result);
						HOperatorSet.Difference(result, inner[2], out result);
						HOperatorSet.Difference(result, inner[3], out result);
						SetWindow.AddViewObj(result);
						Parallel.For(0, inner.Length, i =>
						{
							SetWindow.AddViewObj(inner[i]);
						});
						SetWindow.AddString(OrgWnd.PartName, roi.iRow - roi.iHeight / 2, roi.iCol - roi.iWidth / 2, "green");
						SetWindow.Repaint();
					}
				});
				ShowTask.Start();
			});
			// Clears the loop flag and waits for the render task to finish before disposing it, so
			// that the task is not disposed while still running.
			SetWindow.SetEndAction((() =>
			{
				IsSetting = false;
				if (ShowTask != null)
				{
					ShowTask.Wait();
					ShowTask.Dispose();
				}
			}));
			SetWindow.StartAction();
			// DoEvents keeps the UI thread handling the mouse events that change roi and the
			// flags, with a 10 ms sleep per idle pass.
			while (true)
			{
				System.Windows.Forms.Application.DoEvents();
				if (!IsSetting)
				{
					// IsSetting is false only when the end action ran before any right click.
					WndOut = OrgWnd;
					break;
				}
				else if (bIsDone)
				{
					WndOut = OrgWnd;
					WndOut.Roi = roi;
					// Only the right-click path disposes SetWindow here; the other path relies on
					// whatever ran the end action.
					SetWindow.Dispose();
					break;
				}
				else
				{
					BaseSleep.Instance.Sleep(10);
				}
			}
		}
		/// <summary>
		/// Opens the cell-inspection settings dialog over a new SetWindow. While the dialog is
		/// open, a background task re-runs debug inspection of one window and part about every 10
		/// ms, so edits show on live frames. ShowDialog blocks; after it closes, the loop flag is
		/// cleared and the task is awaited before the method returns.
		/// </summary>
		public void SetRec2CircleInspection(bool IsRec2, InspectionWindow Window, PartPO Part, int Rec2Index, Action<InspectionWindow> ParSave)
		{
			FrmCellInspectionSetting Set
				= new FrmCellInspectionSetting(IsRec2, Window, Rec2Index, null, ParSave);
			if (SetWindow != null)
			{
				SetWindow.Dispose();
			}
			SetWindow = new ControlLib.BaseVisionWindow(iWidth, iHeight);
			FixVisionWindowToPanel(Set.panel, SetWindow);
			bool IsSetting = true;
			Task task = new Task(() =>
			{
				while (IsSetting)
				{

					// Debug inspection draws into SetWindow, which is the window just placed in
					// the dialog's panel.
					InspectPartPO(Window, Part, true);
					BaseSleep.Instance.Sleep(10);
				}
			});
			task.Start();
			Set.ShowDialog();
			IsSetting = false;
			if (task != null)
			{
				task.Wait();
			}
		}

		/// <summary>
		/// Same live-preview loop as SetRec2CircleInspection. The dialog also gets a callback that
		/// runs one fresh debug inspection and returns the measured length at measureIndex, or -1
		/// when that cannot be had.
		/// </summary>
		public void SetMeasureRec2(InspectionWindow Window,PartPO Part, int measureIndex, Action<InspectionWindow> ParSave)
		{
			FrmMeasure Set = new FrmMeasure(Window, measureIndex,null, ParSave, () =>
			{
				var arr = new InspectionWindow[] { Window };
				iPt[] pts;
				double[] angle;
				bool[] isPartOk;
				bool[] isPartMix;
				double[] score;
				List<double[]> measureLength;
				// A false return means GetImage produced no frame.
				if (!InspectPartPO(arr, new PartPO[] { Part}, out pts, out angle, out isPartOk,out isPartMix, out score, out measureLength, true))
				{
					return -1;
				}
				// The entry is null when the part was not found OK or the window has no measure
				// list, and a value is -1 when MeasurePos failed for that measure.
				if (measureLength[0] == null || measureLength[0][measureIndex] == -1)
				{
					return -1;
				}
				return measureLength[0][measureIndex];
			});
			if (SetWindow != null)
			{
				SetWindow.Dispose();
			}
			SetWindow = new ControlLib.BaseVisionWindow(iWidth, iHeight);
			FixVisionWindowToPanel(Set.panel, SetWindow);
			bool IsSetting = true;
			Task task = new Task(() =>
			{
				while (IsSetting)
				{

					InspectPartPO(Window, Part, true);
					BaseSleep.Instance.Sleep(10);
				}
			});
			task.Start();
			Set.ShowDialog();
			IsSetting = false;
			if (task != null)
			{
				task.Wait();
			}
		}
		/// <summary>
		/// Same drag-and-right-click ROI editor as the other SetRoi overload, but for a bare
		/// rectangle with no reference windows or corner marks. Closing the window before a right
		/// click returns a default iRectangle1, not InitialRoi.
		/// </summary>
		public void SetRoi(System.Windows.Forms.Panel panel, iRectangle1 InitialRoi, out iRectangle1 Roi)
		{
			iRectangle1 roi = InitialRoi;
			bool IsSetting = true;
			bool bIsRoiSetting = false;
			bool bIsDone = false;

			if (SetWindow != null)
			{
				SetWindow.Dispose();
			}
			SetWindow = new ControlLib.BaseVisionWindow(iWidth, iHeight);
			FixVisionWindowToPanel(panel, SetWindow);
			double OrgMouseRow = 0, OrgMouseCol = 0;
			double orgWidth = 0, orgHeight = 0;
			SetWindow.HMouseDown += (sender, e) =>
			{
				if (e.Button == System.Windows.Forms.MouseButtons.Left)
				{
					roi.iRow = e.Y;
					roi.iCol = e.X;
					OrgMouseRow = e.Y;
					OrgMouseCol = e.X;
					orgWidth = roi.iWidth;
					orgHeight = roi.iHeight;
					bIsRoiSetting = true;
				}
				else if (e.Button == System.Windows.Forms.MouseButtons.Right)
				{
					bIsDone = true;
				}
			};

			SetWindow.HMouseMove += (sender, e) =>
			{
				if (e.Button == System.Windows.Forms.MouseButtons.Left)
				{
					if (bIsRoiSetting)
					{
						double w = orgWidth + e.X - OrgMouseCol;
						double h = orgHeight + e.Y - OrgMouseRow;
						roi.iHeight = Math.Max(1, h);
						roi.iWidth = Math.Max(1, w);
					}
				}
			};

			SetWindow.HMouseUp += (sender, e) =>
			{
				if (e.Button == System.Windows.Forms.MouseButtons.Left)
				{
					bIsRoiSetting = false;
				}
			};

			SetWindow.MouseLeave += (sender, e) =>
			{
				bIsRoiSetting = false;
			};

			Task ShowTask = null;
			SetWindow.SetStartAction(() =>
			{
				ShowTask = new Task(() =>
				{
					while (IsSetting)
					{
						HObject img;
						if (GetImage(out img))
						{
							SetWindow.AddViewObj(img);
						}
						SetWindow.AddViewObj(roi.GetRectangle1());
						SetWindow.Repaint();
					}
				});
				ShowTask.Start();
			});
			SetWindow.SetEndAction((() =>
			{
				IsSetting = false;
				if (ShowTask != null)
				{
					ShowTask.Wait();
					ShowTask.Dispose();
				}
			}));
			SetWindow.StartAction();
			while (true)
			{
				System.Windows.Forms.Application.DoEvents();
				if (!IsSetting)
				{
					Roi = new iRectangle1();
					break;
				}
				else if (bIsDone)
				{
					Roi = roi;
					SetWindow.Dispose();
					break;
				}
				else
				{
					BaseSleep.Instance.Sleep(10);
				}
			}
		}
		/// <summary>
		/// 设置标准,并保存图像，模型
		/// </summary>
		/// <param name="IsSetOppositeModel"></param>
		/// <param name="Part"></param>
		/// <returns></returns>
		public bool SetPart(System.Windows.Forms.Panel panel, bool IsSetOppositeModel, ref PartPO Part)
		{
			// The ROI starts as 10 by 10 centred at row 100, column 100. A right click builds both
			// an NCC and a shape model from a new frame. IsSetOppositeModel picks the Opposite or
			// Positive slots, and only the positive path also stores the shape template as
			// PartImg. The method returns false if the window closes first, no frame arrives, or
			// either model fails.
			iRectangle1 roi = new iRectangle1() { iHeight = 10, iWidth = 10, iCol = 100, iRow = 100 };
			bool IsSetting = true;
			bool bIsRoiSetting = false;
			bool bIsDone = false;
			bool bIsSet = false;
			if (SetWindow != null)
			{
				SetWindow.Dispose();
			}
			SetWindow = new ControlLib.BaseVisionWindow(iWidth, iHeight);
			FixVisionWindowToPanel(panel, SetWindow);
			double OrgMouseRow = 0, OrgMouseCol = 0;
			double orgWidth = 0, orgHeight = 0;
			SetWindow.HMouseDown += (sender, e) =>
			{
				if (e.Button == System.Windows.Forms.MouseButtons.Left)
				{
					roi.iRow = e.Y;
					roi.iCol = e.X;
					OrgMouseRow = e.Y;
					OrgMouseCol = e.X;
					orgWidth = roi.iWidth;
					orgHeight = roi.iHeight;
					bIsRoiSetting = true;
				}
				else if (e.Button == System.Windows.Forms.MouseButtons.Right)
				{
					bIsDone = true;
					// bIsSet records that a right click happened, so a window that closes
					// afterwards does not turn the result into false.
					bIsSet = true;
				}
			};

			SetWindow.HMouseMove += (sender, e) =>
			{
				if (e.Button == System.Windows.Forms.MouseButtons.Left)
				{
					if (bIsRoiSetting)
					{
						double w = orgWidth + e.X - OrgMouseCol;
						double h = orgHeight + e.Y - OrgMouseRow;
						roi.iHeight = Math.Max(1, h);
						roi.iWidth = Math.Max(1, w);
					}
				}
			};

			SetWindow.HMouseUp += (sender, e) =>
			{
				if (e.Button == System.Windows.Forms.MouseButtons.Left)
				{
					bIsRoiSetting = false;
				}
			};

			SetWindow.MouseLeave += (sender, e) =>
			{
				bIsRoiSetting = false;
			};

			Task ShowTask = null;
			SetWindow.SetStartAction(() =>
			{
				ShowTask = new Task(() =>
				{
					while (IsSetting)
					{

						HObject img;
						if (GetImage(out img))
						{
							SetWindow.AddViewObj(img);
						}
						SetWindow.AddViewObj(roi.GetRectangle1());
						SetWindow.Repaint();

					}
				});
				ShowTask.Start();
			});
			SetWindow.SetEndAction((() =>
			{
				IsSetting = false;
				if (ShowTask != null)
				{
					ShowTask.Wait();
					ShowTask.Dispose();
				}

			}));
			SetWindow.StartAction();
			while (true)
			{
				System.Windows.Forms.Application.DoEvents();
				// With bIsSet true, the loop goes on to model building even if the end action has
				// already cleared IsSetting.
				if (!IsSetting && !bIsSet)
				{
					return false;
				}
				else if (bIsDone)
				{
					// The models are built from a newly grabbed frame, not the last one shown, so
					// the part must still be in view at the right click.
					HObject img;
					if (!GetImage(out img))
					{
						SetWindow.Dispose();
						return false;
					}
					HTuple NccModel;
					HObject NccTemplate;
					HTuple ShapeModel;
					HObject ShapeTemplate;
					if (!BaseAction.Instance.CreateNccModel(img, roi, out NccModel, out NccTemplate))
					{
						SetWindow.Dispose();
						return false;

					}
					if (!BaseAction.Instance.CreateShapeModel(img, roi, out ShapeModel, out ShapeTemplate))
					{
						SetWindow.Dispose();
						return false;
					}
					if (IsSetOppositeModel)
					{
						Part.OppositeNccModel = NccModel;
						Part.OppositeShapeModel = ShapeModel;
					}
					else
					{
						Part.PositiveNccModel = NccModel;
						Part.PositiveShapeModel = ShapeModel;
						Part.PartImg = ShapeTemplate;
					}
					SetWindow.Dispose();
					return true;
					
				}
				else
				{
					BaseSleep.Instance.Sleep(10);
				}
			}
		}
		#endregion
		#endregion
		/// <summary>
		/// Places the window at the panel's origin, sizes it to the panel's size at the time of the
		/// call, adds it to the panel's controls and shows it.
		/// </summary>
		protected void FixVisionWindowToPanel(System.Windows.Forms.Panel panel, ControlLib.BaseVisionWindow Wnd)
		{
			//如果Wnd绑定的Panel释放掉，Wnd要销毁
			panel.Disposed += ((sender, e) =>
			{
				if (Wnd != null)
				{
					Wnd.Dispose();
				}
			});
			Wnd.Location = new Point(0, 0);
			Wnd.Size = panel.Size;
			panel.Controls.Add(Wnd);
			Wnd.Show();
		}
		/// <summary>
		/// Disposes the live and result windows and places a new result window in the panel. No
		/// render loop is started, so the window changes only when an inspection or measure draws
		/// into it and repaints.
		/// </summary>
		public void SetResltWnd(System.Windows.Forms.Panel panel)
		{
			if (CurrentWindow != null)
			{
				CurrentWindow.Dispose();
			}
			if (ResltWindow != null)
			{
				ResltWindow.Dispose();
			}
			ResltWindow = new BaseVisionWindow(iWidth, iHeight);
			FixVisionWindowToPanel(panel, ResltWindow);
		}
		/// <summary>
		/// Live view that overlays each given window's ROI and name in red on every frame, polling
		/// the camera about every 20 ms. The result window is disposed, so non-debug inspection has
		/// no target until SetResltWnd runs again. With IsClose false, the panel gets a separate
		/// window that CurrentWindow does not track, so only its panel's disposal releases it.
		/// </summary>
		public void SetRoiShowWnd(System.Windows.Forms.Panel panel, InspectionWindow[] Wnds, bool IsClose = true)
		{
			if (ResltWindow != null)
			{
				ResltWindow.Dispose();
			}
			Task currentShowTask = null;
			bool IsShowing = true;
			if (CurrentWindow != null)
			{
				CurrentWindow.Dispose();
			}
			CurrentWindow = new ControlLib.BaseVisionWindow(iWidth, iHeight);
			BaseVisionWindow wnd = (IsClose ? CurrentWindow : new BaseVisionWindow(iWidth, iHeight));
			FixVisionWindowToPanel(panel, wnd);
			wnd.SetStartAction(() =>
			{
				currentShowTask = new Task(() =>
				{
					while (IsShowing)
					{
						HObject img;
						// If the grab succeeds but the image is null, the loop sleeps 1 ms and
						// still adds and repaints.
						if (GetImage(out img, true))
						{
							if (img == null)
							{
								BaseSleep.Instance.Sleep(1);
							}
							wnd.AddViewObj(img);
							if (Wnds != null)
							{
								Parallel.For(0, Wnds.Length, i =>
								{
									wnd.AddViewObj(Wnds[i].Roi.GetRectangle1());
								});
								Parallel.For(0, Wnds.Length, i =>
								{
									wnd.AddString(Wnds[i].PartName, Wnds[i].Roi.iRow - Wnds[i].Roi.iHeight / 2, Wnds[i].Roi.iCol - Wnds[i].Roi.iWidth / 2, "red");
								});
							}
							wnd.Repaint();
						}
						else
						{
							wnd.AddString("没有采集到图像...", 0, 0, "red");
						}
						BaseSleep.Instance.Sleep(20);
					}
				});
				currentShowTask.Start();
			});
			wnd.SetEndAction((() =>
			{
				IsShowing = false;
				if (currentShowTask != null)
				{
					currentShowTask.Wait();
					currentShowTask.Dispose();
				}
			}));
			wnd.StartAction();
		}
		/// <summary>
		/// Same polling live view as SetRoiShowWnd without ROI overlays; a failed grab shows a red
		/// message and repaints.
		/// </summary>
		public void SetCurrentWnd(System.Windows.Forms.Panel panel, bool IsClose = true)
		{
			if (ResltWindow != null)
			{
				ResltWindow.Dispose();
			}
			Task currentShowTask = null;
			bool IsShowing = true;
			if (CurrentWindow != null)
			{
				CurrentWindow.Dispose();
			}
			CurrentWindow = new ControlLib.BaseVisionWindow(iWidth, iHeight);
			BaseVisionWindow wnd = (IsClose ? CurrentWindow : new BaseVisionWindow(iWidth, iHeight));
			FixVisionWindowToPanel(panel, wnd);
			wnd.SetStartAction(() =>
			{
				currentShowTask = new Task(() =>
				{
					while (IsShowing)
					{
						HObject img;
						if (GetImage(out img, true))
						{
							if (img == null)
							{
								BaseSleep.Instance.Sleep(1);
							}
							wnd.AddViewObj(img);
							wnd.Repaint();
						}
						else
						{
							wnd.AddString("没有采集到图像...", 0, 0, "red");
							wnd.Repaint();
						}
						BaseSleep.Instance.Sleep(20);
					}
				});
				currentShowTask.Start();
			});
			wnd.SetEndAction((() =>
			{
				IsShowing = false;
				if (currentShowTask != null)
				{
					currentShowTask.Wait();
					currentShowTask.Dispose();
				}
			}));
			wnd.StartAction();
		}

		/// <summary>
		/// Camera parameters are saved to and read from this folder through FileOperator, keyed by
		/// CameraName.
		/// </summary>
		protected static string CameraParSavePath = @"C:/VisionSystem";
		protected bool SaveCameraPar()
		{
			return FileOperator.Save<CameraPar>(CameraPar, this.CameraName, CameraParSavePath);
		}
		protected bool ReadCameraPar()
		{
			return FileOperator.Read<CameraPar>(this.CameraName, out this.CameraPar, CameraParSavePath);
		}
		public int GetCameraIndex()
		{
			return this.CameraIndex;
		}
		protected object GetImageLock = new object();
		private static bool IsSystemInitialed = false;
		/// <summary>
		/// The first construction queues a pool work item that, for the rest of the process, forces
		/// a garbage collection and waits for pending finalizers every 500 ms. It then opens the
		/// camera under the name "Camera" plus the index, creates and saves a default shutter of
		/// 1000 if no stored parameters can be read, and switches on trigger mode.
		/// </summary>
		public VisionCamera(int CameraIndex)
		{
			this.CameraIndex = CameraIndex;
			if (!IsSystemInitialed)
			{
				IsSystemInitialed = true;
				ThreadPool.QueueUserWorkItem(obj =>
					{
						while (true)
						{
							GC.Collect();
							GC.WaitForPendingFinalizers();
							Thread.Sleep(500);
						}
					});
			}
			this.CameraName = "Camera" + CameraIndex.ToString();
			Camera = new MVCameraSdk();
			if (!ReadCameraPar())
			{
				this.CameraPar = new CameraPar();
				CameraPar.Shutter = 1000;
				SaveCameraPar();
			}
			// IsCameraWorking starts as the result of opening the camera; trigger mode is set on
			// the next line either way.
			IsCameraWorking = Camera.OpenCamera(this.CameraName, CameraPar.Shutter, out iWidth, out iHeight);
			Camera.SetCameraTrigg(true);
		}
		/// <summary>
		/// Grabs one frame under GetImageLock, passing the stored shutter on each call. While a
		/// triggered run holds the lock for all its frames, every GetImage caller waits until that
		/// run's capture loop ends. A success marks the camera as working again; a failure leaves
		/// IsCameraWorking unchanged.
		/// </summary>
		internal bool GetImage(out HObject img, bool IsAutoTrig = true)
		{
			bool result;
			lock (GetImageLock)
			{
				result = Camera.GetImage(out img, CameraPar.Shutter, false, IsAutoTrig);
			}
			if (result)
			{
				IsCameraWorking = true;
			}
			return result;
		}
		#region 触发图像处理信息
		/// <summary>
		/// 设置是否触发
		/// </summary>
		/// <param name="IsTrig"></param>
		public void SetTrig(bool IsTrig)
		{
			Camera.SetCameraTrigg(IsTrig);
		}

		public void SoftTrig()
		{
			Camera.TrigSoft();
		}
		#endregion
		/// <summary>
		/// The new shutter is saved and applied to the camera, and every later GetImage call also
		/// passes it.
		/// </summary>
		public void SetShutter(int shutter)
		{
			CameraPar.Shutter = shutter;
			SaveCameraPar();
			Camera.SetShutter(shutter);
		}
		/// <summary>
		/// Starts set so the first run does not wait. It is reset while a capture task runs and set
		/// again when the task leaves its frame loop.
		/// </summary>
		private Task WaitForTrigTask = null;
		private ManualResetEventSlim WaitForTrigTaskDoneWaitHandle = new ManualResetEventSlim(true);
		/// <summary>
		/// Waits for any earlier capture task to end, then starts a task that, while holding
		/// GetImageLock, collects TrigTime frames in order. For each frame it resets the camera's
		/// capture handle and polls it. A ready frame goes to DoInspection on the thread pool with
		/// its index, so inspections can finish out of order while capture moves on to the next
		/// frame.
		/// </summary>
		private void StartWaitForTrig(int TrigTime)
		{
			WaitForTrigTaskDoneWaitHandle.Wait();
			WaitForTrigTaskDoneWaitHandle.Reset();
			currentTrigTime = TrigTime;
			IsQuitCapture = false;
			// A new handle is made for each run. It is set once, on the first poll of the first
			// frame, which is when capture has taken the lock and started polling, not when an
			// image arrives.
			PhotoFrameWaitHandle = new ManualResetEventSlim(false);
			PhotoFrameWaitHandle.Reset();
			WaitForTrigTask = new Task(() =>
			{
				{
					bool IsPhotoDone = false;
					lock (GetImageLock)
					{
						for (int i = 0; i <= TrigTime - 1; i++)
						{
							Camera.GetImageCaptureWaitHandle().Reset();
							int TimeOutCount = 0;
							// TimeOutCount goes up by one for each 1 ms sleep, so 3000 tries comes
							// to about 3 s per frame, plus loop overhead. A frame that times out
							// is skipped and its done handle is set, its result slot left as made.
							while (true)
							{
								if (IsPhotoDone == false)
								{
									PhotoFrameWaitHandle.Set();
									IsPhotoDone = true;
								}
								HObject img;
								if (Camera.GetImageCaptureWaitHandle().IsSet && Camera.GetCurrentImage(out img))
								{
									// Copies the loop variable so that each queued work item keeps
									// its own frame index rather than sharing i.
									int currentTrigIndex = i;
									ThreadPool.QueueUserWorkItem(val =>
									{
										DoInspection(img, currentTrigIndex);
									});
									break;
								}
								else
								{
									if (TimeOutCount >= TRIG_TIME_OUT_MILLISEC)
									{
										InspectionDoneWaitHandle[i].Set();
										break;
									}
									else
									{
										BaseSleep.Instance.Sleep(1);
										// On a quit request or a dead camera the done handles of
										// this and the later frames are released, so
										// WaitForInspectionDone and BreakInspection can return
										// instead of blocking forever; queued frames set their own.
										if (IsQuitCapture || !IsCameraWorking)
										{
											Parallel.For(i, InspectionDoneWaitHandle.Length, ii =>
											{
												InspectionDoneWaitHandle[ii].Set();
											});
											break;
										}
										TimeOutCount++;
									}
								}
							}
							// The inner break ends only the current frame's poll; this check also
							// stops the frame loop so that no later frames are polled.
							if (IsQuitCapture || !IsCameraWorking)
							{
								Parallel.For(i + 1, InspectionDoneWaitHandle.Length, ii =>
								 {
									 InspectionDoneWaitHandle[ii].Set();
								 });
								break;
							}

						}
					}
					// Set after the lock is released. Inspections queued by this run may still be
					// running at that point.
					WaitForTrigTaskDoneWaitHandle.Set();
				}
			});
			WaitForTrigTask.Start();
		}
		/// <summary>
		/// Reports only that capture has finished; use WaitForInspectionDone to know that every
		/// frame's inspection is complete.
		/// </summary>
		public bool IsVisionCaptureDone()
		{
			return WaitForTrigTaskDoneWaitHandle.IsSet;
		}
		#region 图像获得和处理
		/// <summary>
		/// Run state: the frame count, the windows and parts DoInspection reads, one result and one
		/// done handle per frame, the quit flag polled by the capture loop, and the first-poll
		/// signal.
		/// </summary>
		private int currentTrigTime;
		private InspectionWindow[] currentInspectionParArr;
		private PartPO[] currentParts;
		private InspectionRslt[] currentResult = null;
		private ManualResetEventSlim[] InspectionDoneWaitHandle = null;
		private bool IsQuitCapture;
		private ManualResetEventSlim PhotoFrameWaitHandle = null;

		/// <summary>
		/// Waits for the previous run's inspections, then makes one unset done handle and one
		/// InspectionRslt per trigger, each sized to the window count, and stores the windows and
		/// parts before starting capture. For example, TrigTime 3 with 5 windows gives 3 results of
		/// 5 slots each, filled as frames 0, 1 and 2 are inspected. The previous run's result array
		/// is replaced here.
		/// </summary>
		public void StartInspection(int TrigTime, InspectionWindow[] InspectionParArr, PartPO[] Parts)
		{
			WaitForInspectionDone();
			InspectionDoneWaitHandle = new ManualResetEventSlim[TrigTime];
			Parallel.For(0, InspectionDoneWaitHandle.Length, i =>
				{
					InspectionDoneWaitHandle[i] = new ManualResetEventSlim(false);
					InspectionDoneWaitHandle[i].Reset();

				});
			currentInspectionParArr = InspectionParArr;
			currentParts = Parts;
			currentResult = new InspectionRslt[TrigTime];
			Parallel.For(0, currentResult.Length, i =>
				{
					currentResult[i] = new InspectionRslt(InspectionParArr.Length);
				});
			StartWaitForTrig(TrigTime);
		}
		/// <summary>
		/// Writes the outputs of the image-based InspectPartPO straight into this frame's result
		/// slot, in non-debug mode and so drawn into ResltWindow. It drops the defect results and
		/// then releases the frame's done handle.
		/// </summary>
		private void DoInspection( HObject img, int TrigIndex)
		{
			
            WindowDefectResult[] defectResult;
			InspectPartPO(img, currentInspectionParArr, currentParts, out currentResult[TrigIndex].PartPos, out currentResult[TrigIndex].Angle, out currentResult[TrigIndex].IsPartOK, out currentResult[TrigIndex].IsPartMix, out currentResult[TrigIndex].Score,out currentResult[TrigIndex].MeasureLength,out defectResult,  false);
			InspectionDoneWaitHandle[TrigIndex].Set();
		}
		/// <summary>
		/// Blocks until the capture task starts polling. The handle is null until the first
		/// StartInspection, so this call must follow it.
		/// </summary>
		public void WaitForPhotoFrame()
		{
			PhotoFrameWaitHandle.Wait();
		}
		/// <summary>
		/// Waits on each frame handle in order, and returns at once if no run has started yet.
		/// </summary>
		public void WaitForInspectionDone()
		{
			if (InspectionDoneWaitHandle != null)
			{
				for (int i = 0; i <= InspectionDoneWaitHandle.Length - 1; i++)
				{
					InspectionDoneWaitHandle[i].Wait();
				}
			}
		}
		/// <summary>
		/// Returns the live array: slots fill in as inspections finish, so read it after
		/// WaitForInspectionDone and before the next StartInspection replaces it.
		/// </summary>
		public InspectionRslt[] GetInspectionResult()
		{
			return currentResult;
		}
		/// <summary>
		/// Sets the quit flag, which the capture loop checks every 1 ms, then waits until every
		/// frame is either inspected or released.
		/// </summary>
		public void BreakInspection()
		{
			IsQuitCapture = true;
			WaitForInspectionDone();
		}
		#endregion

		/// <summary>
		/// Places the measure rectangle relative to the part pose, runs the measure, marks the
		/// found points with crosses (32 long in debug, 8 otherwise) and returns the distance
		/// between the first two points in Length. For example, points (10,10) and (13,14) give 5.
		/// With OrgLength 4.5 and MaxOffSet 0.3 the offset is 0.5, so the result is NG and its
		/// label is drawn even outside debug. An out-of-tolerance length still returns true; only a
		/// failed measure returns false.
		/// </summary>
		internal bool MeasurePos(HObject img, double row, double col, double angle, MeasureRec2MinMax MeasurePar, out double Length, bool IsDebug = false)
		{
			Length = 0;
			BaseVisionWindow visionWindow =(IsDebug? SetWindow : ResltWindow);
			HObject Measure;
			iPt startPt;
			MeasurePar.GenRec2(row, col, angle, out Measure, out startPt);
			if (IsDebug)
			{
				visionWindow.AddViewObj(Measure);
			}
			iPt[] Pts;
			if (!(MeasurePar.Measure(row, col, angle, img, out Pts)))
			{
				visionWindow.AddString("测量失败...", startPt.iRow, startPt.iCol, "red");
				return false;
			}
			Parallel.For(0, Pts.Length, i =>
			{
				HObject Cross;
				double angle1 = Math.PI / 4;
				double length = (IsDebug ? 32 : 8);
				HOperatorSet.GenCrossContourXld(out Cross, Pts[i].iRow, Pts[i].iCol, length, angle1);
				visionWindow.AddViewObj(Cross);
			});
			Length = Math.Sqrt(Math.Pow(Pts[1].iCol - Pts[0].iCol, 2) + Math.Pow(Pts[1].iRow - Pts[0].iRow, 2));
			double orgLength = MeasurePar.MeasurePar.OrgLength;
			double MaxoffSet = MeasurePar.MeasurePar.MaxOffSet;
			double offSet = Length - orgLength;
			string dirString = (offSet >= 0 ? "大于基准值" : "小于基准值") + Math.Abs(offSet).ToString("0.00");
			// The "equal" text is used only when the offset is exactly zero.
			if (offSet == 0)
			{
				dirString = "等于基准值";
			}
			// The tolerance is inclusive: an offset exactly equal to MaxOffSet counts as OK.
			string IsOK = (Math.Abs(offSet) > MaxoffSet) ? "NG" : "OK";
			bool bIsOk = (Math.Abs(offSet) > MaxoffSet) ? false : true;
			string ResultString = dirString + "<" + IsOK + ">";
			string measureName = MeasurePar.Name;
			HObject Reg;
			HOperatorSet.GenRegionLine(out Reg, Pts[0].iRow, Pts[0].iCol, Pts[1].iRow, Pts[1].iCol);
			visionWindow.AddViewObj(Reg);
			if (IsDebug || (!bIsOk))
			{
				visionWindow.AddString(
					measureName + ":" + Length.ToString("0.00") + "\n" + ResultString
					, startPt.iRow, startPt.iCol, "red");

			}
			return true;
		}

		/// <summary>
		/// Runs a one-window inspection on a fresh frame and discards every output except success;
		/// the setup loops use it for live debug drawing.
		/// </summary>
		internal bool InspectPartPO(InspectionWindow InspectionWindow, PartPO Part, bool IsDebug = false)
		{
			iPt[] Pts;
			double[] Angle;
			bool[] IsPartOk;
			bool[] IsPartMix;
			double[] Score;
			List<double[]> MeasureLength;
			return InspectPartPO(new InspectionWindow[] { InspectionWindow }, new PartPO[] { Part }, out Pts, out Angle, out IsPartOk,out IsPartMix, out Score, out MeasureLength, IsDebug);
		}

		/// <summary>
		/// 对一系一零件进行完成位置检测
		/// </summary>
		/// <param name="InspectionParArr"></param>
		/// <param name="Parts"></param>
		/// <param name="Pts"></param>
		/// <param name="Angle"></param>
		/// <param name="IsPartOk"></param>
		/// <param name="IsPartMix"></param>
		/// <param name="Score"></param>
		/// <param name="MeasureLength"></param>
		/// <param name="IsDebug"></param>
		/// <returns></returns>
		public bool InspectPartPO(InspectionWindow[] InspectionParArr, PartPO[] Parts, out iPt[] Pts, out double[] Angle, out bool[] IsPartOk, out bool[] IsPartMix, out double[] Score, out List<double[]> MeasureLength, bool IsDebug = false)
		{
			// If the grab fails, a null image is passed on, and the core routine then returns
			// false with default outputs and an empty MeasureLength.
			HObject img;
			if (!GetImage(out img))
			{
				img = null;
			}
			WindowDefectResult[] defectResultArr;
			return InspectPartPO(img, InspectionParArr, Parts, out Pts, out Angle, out IsPartOk, out IsPartMix, out Score, out MeasureLength, out defectResultArr , IsDebug);
		}

        /// <summary>
        /// Grabs a frame on the calling thread, then inspects it on a new task. The task copies
        /// measured lengths and defect counts and areas into partInspectionPar's slot for
        /// cameraIndex and then calls InspectionDone. The method returns true once the task has
        /// started, not when it finishes. On a failed grab it marks the slot as not succeeded with
        /// the camera enabled and returns false without calling InspectionDone.
        /// </summary>
        public bool AsyncInspectPart(InspectionWindow[] InsoectionParArr, PartPO[] Parts, int cameraIndex, ref InlinePart partInspectionPar)
        {
			HObject img;
            InlinePart inlinePar = partInspectionPar;
            inlinePar.StartInspection(cameraIndex);
			if (!GetImage(out img))
			{
				img = null;
                inlinePar.InspectionResultArr[cameraIndex].isInspectionSuccesed = false;
                inlinePar.InspectionResultArr[cameraIndex].isCameraEnabled = true;
				return false;
			}
            var task = new Task(() =>
                {
                    List<double[]> measureResult;
                    WindowDefectResult[] defectResultArr;
                    iPt[] Pts;
                    double[] Angle;
                    bool[] IsPartOk;
                    bool[] IsPartMix;
                    double[] Score;
                    InspectPartPO(img, InsoectionParArr, Parts, out Pts, out Angle, out IsPartOk, out IsPartMix, out Score, out measureResult, out defectResultArr, false);
					// The loop runs over the slot's window count and indexes measureResult and
					// defectResultArr with the same i, so the inline part must list the same
					// windows, in the same order, as InsoectionParArr.
					System.Threading.Tasks.Parallel.For(0, inlinePar.InspectionResultArr[cameraIndex].windowResultArr.Length, i =>
                    {
                        if (measureResult != null)
                        {
							Parallel.For(0, inlinePar.InspectionResultArr[cameraIndex].windowResultArr[i].measureResultArr.Length, ii =>
							{
								// A null entry means that window's part was not OK or had no
								// measures, and its slots keep their earlier values.
								if (measureResult[i] != null)
								{
									inlinePar.InspectionResultArr[cameraIndex].windowResultArr[i].measureResultArr[ii].MeasureActualLength = measureResult[i][ii];
								}
							});
						}
                        // The circle and rectangle arrays are null for windows whose part was not
                        // OK or had no such cells, so those slots are left as they were.
                        if (defectResultArr[i].circleResultArr != null)
                        {
							Parallel.For(0, inlinePar.InspectionResultArr[cameraIndex].windowResultArr[i].defectResultArrCircleCell.Length, ii =>
							{
								inlinePar.InspectionResultArr[cameraIndex].windowResultArr[i].defectResultArrCircleCell[ii].DefectCount = defectResultArr[i].circleResultArr[ii].DefectCount;
								inlinePar.InspectionResultArr[cameraIndex].windowResultArr[i].defectResultArrCircleCell[ii].DefectArea = defectResultArr[i].circleResultArr[ii].defectArea;
							});
						}
                        if (defectResultArr[i].rec2ResultArr != null)
                        {
							Parallel.For(0, inlinePar.InspectionResultArr[cameraIndex].windowResultArr[i].defectResultArrRec2Cell.Length, ii =>
							{
								inlinePar.InspectionResultArr[cameraIndex].windowResultArr[i].defectResultArrRec2Cell[ii].DefectCount = defectResultArr[i].rec2ResultArr[ii].DefectCount;
								inlinePar.InspectionResultArr[cameraIndex].windowResultArr[i].defectResultArrRec2Cell[ii].DefectArea = defectResultArr[i].rec2ResultArr[ii].defectArea;
							});
						}
                    }
                );
                    inlinePar.InspectionDone(cameraIndex);
                });
            task.Start();
            return true;
        }

		/// <summary>
		/// Matches every window's part on one image in parallel. For each window it draws the ROI,
		/// a 16-pixel square at the found point (tilted 45 degrees when NG) and score and result
		/// text. Only for parts found OK does it also run the window's measures and its circle and
		/// rectangle cell defect checks. Outputs are always sized to the window count; with a null
		/// image they keep their defaults and the method returns false.
		/// </summary>
		private bool InspectPartPO(HObject img,InspectionWindow[] InspectionParArr, PartPO[] Parts, out iPt[] Pts, out double[] Angle, out bool[] IsPartOk, out bool[] IsPartMix, out double[] Score, out List<double[]> MeasureLength, out WindowDefectResult[] defectResultArr, bool IsDebug = false)
		{
			int PartCount =InspectionParArr.Length;
			bool[] bIsPartOk = new bool[PartCount];
			bool[] bIsPartMix = new bool[PartCount];
			double[] bAngle = new double[PartCount];
			double[] bScore = new double[PartCount];
			List<double[]> measureResultArr = new List<double[]>();
			doubleArray[] bMeasureArr = new doubleArray[PartCount];
			iPt[] bPts = new iPt[PartCount];
			IsPartOk = new bool[PartCount];
			IsPartMix = new bool[PartCount];
			Angle = new double[PartCount];
			Score = new double[PartCount];
			Pts = new iPt[PartCount];
			MeasureLength = new List<double[]>();
			defectResultArr = null;
			WindowDefectResult[] windowDefectArr = new WindowDefectResult[PartCount];
            // This local shadows the CurrentWindow field and chooses the drawing target for the
            // whole call.
            BaseVisionWindow CurrentWindow = (IsDebug ? SetWindow : ResltWindow);
			Parallel.For(0, PartCount, i =>
			{
				bIsPartOk[i] = false;
				bIsPartMix[i] = false;
				bAngle[i] = 0;
				bScore[i] = 0;
				bPts[i] = new iPt(0, 0);
                windowDefectArr[i] = new WindowDefectResult();
			});
			bool bSuccess = true;
			if (img == null)
			{
				CurrentWindow.AddString("没有图像...", 0, 0, "red");
				CurrentWindow.Repaint();
				bSuccess = false;
			}
			if (bSuccess)
			{
				CurrentWindow.AddViewObj(img);
				Parallel.For(0, PartCount, i =>
					{
						bMeasureArr[i] = new doubleArray();

						InspectionParArr[i].InspectPart(Parts[i], img, out bIsPartOk[i], out bIsPartMix[i], out bPts[i], out bAngle[i], out bScore[i]);
						{
							HObject PartIdentifyRec2;
							HOperatorSet.GenRectangle2(out PartIdentifyRec2, bPts[i].iRow, bPts[i].iCol, (bIsPartOk[i] ? 0 : Math.PI / 4), 16, 16);
							CurrentWindow.AddViewObj(InspectionParArr[i].Roi.GetRectangle1());
							CurrentWindow.AddViewObj(PartIdentifyRec2);
							iPt TextPt = bPts[i];
							// The score is shown as a truncated percentage; for example, 0.876 is
							// shown as "87".
							string ScoreString = ((int)(bScore[i] * 100)).ToString();
							string ResultString = ":" + (bIsPartOk[i] ? "OK" : "NG");
							if (!bIsPartOk[i])
							{
								ResultString += "--" + (bIsPartMix[i] ? "混料" : "反向");
								// For a mix result with a score at or below zero, the text goes to
								// the ROI's top-left corner instead of the found point.
								if (bIsPartMix[i] && bScore[i] <= 0)
								{
									TextPt = new iPt(InspectionParArr[i].Roi.iRow - InspectionParArr[i].Roi.iHeight / 2, InspectionParArr[i].Roi.iCol - InspectionParArr[i].Roi.iWidth / 2);
								}
							}
							CurrentWindow.AddString(ScoreString + ResultString, TextPt.iRow, TextPt.iCol, "red");
						}
						//measure
						if (InspectionParArr[i].MeasureList != null && bIsPartOk[i])
						{
							double[] LengthArray = new double[InspectionParArr[i].MeasureList.Count];
							Parallel.For(0, InspectionParArr[i].MeasureList.Count, measureIndex =>
								{
									if (!MeasurePos(img, bPts[i].iRow, bPts[i].iCol, bAngle[i], InspectionParArr[i].MeasureList[measureIndex], out LengthArray[measureIndex], IsDebug))
									{
										// -1 marks a failed measure; the SetMeasureRec2 callback
										// checks for it.
										LengthArray[measureIndex] = -1;
									}
								});
							bMeasureArr[i].val = LengthArray;
						}
						else
						{
							bMeasureArr[i].val = null;
						}
		   
						if (InspectionParArr[i].CellInspectionCircleList != null && bIsPartOk[i])
						{
							DefectResult[] circleDefectArr = null;
							circleDefectArr = new DefectResult[InspectionParArr[i].CellInspectionCircleList.Count];


							Parallel.For(0, InspectionParArr[i].CellInspectionCircleList.Count, circleCellIndex =>
							{
								List<HObject> defects;
								HObject ImgInROI;
								InspectionParArr[i].CellInspectionCircleList[circleCellIndex].DoInspection(bPts[i].iRow, bPts[i].iCol, bAngle[i], img, out ImgInROI, out defects);
								// DefectResult is a struct, so these writes change the array
								// element in place.
								circleDefectArr[circleCellIndex].DefectCount = defects.Count;
								circleDefectArr[circleCellIndex].defectArea = new double[defects.Count];
								Parallel.For(0, defects.Count, defectsIndex =>
								{
									HTuple Area, Row, Col;
									HOperatorSet.AreaCenter(defects[defectsIndex], out Area, out Row, out Col);
									// The area of each defect region comes from the first output
									// of AreaCenter, as a double.
									circleDefectArr[circleCellIndex].defectArea[defectsIndex] = Area.D;
								});
					
                               
								if (IsDebug)
								{
									CurrentWindow.AddViewObj(ImgInROI);
                                    Point leftTopPt = InspectionParArr[i].CellInspectionCircleList[circleCellIndex].RoiLeftUpPt(bPts[i].iRow, bPts[i].iCol, bAngle[i]);
                                    for(int defectsIndex =0;defectsIndex<defects.Count;defectsIndex++)
                                    {
                                        // Labels stack 10 rows apart below the cell ROI's top-left
                                        // point, using Point.Y as the row and Point.X as the
                                        // column.
                                        CurrentWindow.AddString("缺陷:" 
                                            + (defectsIndex+1).ToString() 
                                            +"#面积:" 
                                            + circleDefectArr[circleCellIndex].defectArea[defectsIndex].ToString("0.0")
                                            , leftTopPt.Y+defectsIndex*10
                                            , leftTopPt.X
                                            , "red");
                                    }
								}
								for (int defectsIndex = 0; defectsIndex <= defects.Count - 1; defectsIndex++)
								{
									CurrentWindow.AddViewObj(defects[defectsIndex]);
								}
							});
							windowDefectArr[i].circleResultArr = circleDefectArr;
						}
						if (InspectionParArr[i].CellInspectionRec2List != null && bIsPartOk[i])
						{
							DefectResult[] rec2DefectArr = null;
							rec2DefectArr = new DefectResult[InspectionParArr[i].CellInspectionRec2List.Count];

							Parallel.For(0, InspectionParArr[i].CellInspectionRec2List.Count, rec2CellIndex =>
							{
								List<HObject> defects;
								HObject ImgInROI;
								InspectionParArr[i].CellInspectionRec2List[rec2CellIndex].DoInspection(bPts[i].iRow, bPts[i].iCol, bAngle[i], img, out ImgInROI, out defects);
								rec2DefectArr[rec2CellIndex].DefectCount = defects.Count;
								rec2DefectArr[rec2CellIndex].defectArea = new double[defects.Count];
								Parallel.For(0, defects.Count, defectsIndex =>
								{
									HTuple Area, Row, Col;
									HOperatorSet.AreaCenter(defects[defectsIndex], out Area, out Row, out Col);
									rec2DefectArr[rec2CellIndex].defectArea[defectsIndex] = Area.D;
								});
								   

								if (IsDebug)
								{
									CurrentWindow.AddViewObj(ImgInROI);
                                    
                                    Point leftTopPt = InspectionParArr[i].CellInspectionRec2List[rec2CellIndex].RoiLeftUpPt(bPts[i].iRow, bPts[i].iCol, bAngle[i]);
                                    for(int defectsIndex =0;defectsIndex<defects.Count;defectsIndex++)
                                    {
                                        CurrentWindow.AddString("缺陷:" 
                                            + (defectsIndex+1).ToString() 
                                            +"#面积:" 
                                            + rec2DefectArr[rec2CellIndex].defectArea[defectsIndex].ToString("0.0")
                                            , leftTopPt.Y+defectsIndex*10
                                            , leftTopPt.X
                                            , "red");
                                    }
								}
								for (int defectsIndex = 0; defectsIndex <= defects.Count - 1; defectsIndex++)
								{
									CurrentWindow.AddViewObj(defects[defectsIndex]);
								}
							});
							windowDefectArr[i].rec2ResultArr = rec2DefectArr;
						}
						

					});
				// Builds one entry per window, in window order, null where the part was not
				// measured.
				for (int i = 0; i <= bMeasureArr.Length - 1; i++)
				{
					measureResultArr.Add(bMeasureArr[i].val);
				}

				CurrentWindow.Repaint();
			}
			// The outputs are copied from the working arrays after all the parallel work has
			// finished.
			for (int i = 0; i <= PartCount - 1; i++)
			{
				IsPartOk[i] = bIsPartOk[i];
				IsPartMix[i] = bIsPartMix[i];
				Angle[i] = bAngle[i];
				Score[i] = bScore[i];
				Pts[i] = bPts[i];
			}
            defectResultArr = windowDefectArr;
			MeasureLength = measureResultArr;

			return bSuccess;
		}
        #region structure.
        /// <summary>
        /// Per-window defect results; an array stays null when that kind of cell was not inspected.
        /// </summary>
        private struct WindowDefectResult
        {
            public DefectResult[] circleResultArr;
            public DefectResult[] rec2ResultArr; 
        }
        /// <summary>
        /// Per-cell defect count, plus one area per defect region in the order the cell reported
        /// them.
        /// </summary>
        private struct DefectResult
        {
            public int DefectCount;
            public double[] defectArea;
        }
        #endregion
        /// <summary>
        /// Reference holder, so that each window's slot in the parallel loop can be given its own
        /// array.
        /// </summary>
        private class doubleArray
        {
            public double[] val;
        }
	}
}
