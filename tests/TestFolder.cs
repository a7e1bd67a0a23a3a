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
            string camera = Path.Combine(dir, "cameras", "Camera0");
            Directory.CreateDirectory(camera);
            for (int i = 0; i < frames.Length; i++)
                TestImages.SaveFrame(Path.Combine(camera, "frame" + i + ".png"), frames[i]);
            Environment.SetEnvironmentVariable("MVSDK_CAMERA_DIR", Path.Combine(dir, "cameras"));
            return dir;
        }
    }
}
