using System;
using System.IO;

namespace iCamera.Tests
{
    internal static class TestFolder
    {
        public static string Make()
        {
            string dir = Path.Combine(Path.GetTempPath(), "icamera-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// A new current folder whose cameras/Camera0 serves the given frames.
        /// </summary>
        public static string MakeCameras(params byte[][] frames)
        {
            string dir = Make();
            Directory.SetCurrentDirectory(dir);
            Environment.SetEnvironmentVariable("MVSDK_CAMERA_DIR", Path.Combine(dir, "cameras"));
            AddCamera(0, frames);
            return dir;
        }

        /// <summary>
        /// Camera index of the current folder's cameras serves the given frames.
        /// </summary>
        public static void AddCamera(int index, params byte[][] frames)
        {
            string camera = Path.Combine("cameras", "Camera" + index);
            Directory.CreateDirectory(camera);
            for (int i = 0; i < frames.Length; i++)
                TestImages.SaveFrame(Path.Combine(camera, "frame" + i + ".png"), frames[i]);
        }
    }
}
