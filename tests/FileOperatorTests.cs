/*
 * Saves a CameraPar under a name in a fresh folder and reads it back, then checks that an unknown
 * name fails with a null result. It then saves into a hidden folder and deletes that folder whole.
 */
using System.IO;
using Xunit;

namespace iCamera.Tests
{
    public class FileOperatorTests
    {
        [Fact]
        public void SavedSettingsReadBackMissingNameFailsAndFoldersDelete()
        {
            string dir = TestFolder.Make();
            Assert.True(FileOperator.Save(new CameraPar { Shutter = 321 }, "Camera7", dir));
            CameraPar par;
            Assert.True(FileOperator.Read("Camera7", out par, dir));
            Assert.Equal(321, par.Shutter);
            Assert.False(FileOperator.Read("Camera8", out par, dir));
            Assert.Null(par);
            // A folder with another attribute beside Directory (here Hidden, from its name) goes
            // with its files.
            string folder = Path.Combine(dir, ".old");
            Assert.True(FileOperator.Save(new CameraPar(), "Camera7", folder));
            // Not being equal to Directory alone shows that the folder carries a further
            // attribute.
            Assert.NotEqual(FileAttributes.Directory, File.GetAttributes(folder));
            Assert.True(FileOperator.DeleteFile(folder));
            Assert.False(Directory.Exists(folder));
        }
    }
}
