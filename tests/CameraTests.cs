using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ASCOM.Helper;
using ASCOM.Interface;
using Xunit;

// The tests share the profile, the environment and Common's statics.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ASCOM.IMG1S2S.Tests
{
    public class CameraTests : IDisposable
    {
        private const string Id = "ASCOM.IMG1S2S.Camera";
        private readonly Profile profile = new Profile { DeviceTypeV = "Camera" };

        public CameraTests()
        {
            profile.Unregister(Id);
        }

        public void Dispose()
        {
            profile.Unregister(Id);
        }

        [Fact]
        public void RegisterAddsTheDriverEntryAndUnregisterRemovesIt()
        {
            Camera.RegisterASCOM(typeof(Camera));
            Assert.Equal("IMG1S/2S-ValtaNor", profile.GetValue(Id, "", ""));

            Camera.UnregisterASCOM(typeof(Camera));
            Assert.Equal("", profile.GetValue(Id, "", ""));
        }
    }
}
