/*
 * Checks that CameraInfoData reports errors for an empty name and a non-numeric accuracy, with
 * exactly one whole message per property.
 */
using System.Linq;
using CytoDetectViewer.core.model;
using Xunit;

namespace CytoDetectViewer.Tests
{
    public class CameraInfoTests
    {
        [Fact]
        public void InvalidInputGivesOneWholeMessage()
        {
            var camera = new CameraInfoData { Name = "", Accuracy = "x" };

            Assert.True(camera.HasErrors);
            Assert.Equal(new[] { "登録名が未記入です" }, camera.GetErrors("Name").Cast<string>());
            Assert.Equal(new[] { "解像度に不正な値が入っています" }, camera.GetErrors("Accuracy").Cast<string>());
        }
    }
}
