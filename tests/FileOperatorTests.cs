using System.IO;
using Xunit;

namespace iCamera.Tests
{
    public class FileOperatorTests
    {
        [Fact]
        public void SavedSettingsReadBackAndMissingNameFails()
        {
            string dir = TestFolder.Make();
            Assert.True(FileOperator.Save(new CameraPar { Shutter = 321 }, "Camera7", dir));
            CameraPar par;
            Assert.True(FileOperator.Read("Camera7", out par, dir));
            Assert.Equal(321, par.Shutter);
            Assert.False(FileOperator.Read("Camera8", out par, dir));
            Assert.Null(par);
        }
    }
}
