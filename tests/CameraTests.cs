using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ASCOM.Helper;
using ASCOM.Interface;
using Xunit;

namespace ASCOM.IMG1S2S.Tests
{
    public class CameraTests : IDisposable
    {
        private const string Id = "ASCOM.IMG1S2S.Camera";
        private readonly Profile profile = new Profile { DeviceTypeV = "Camera" };
        private readonly string log = Path.GetTempFileName();

        /// <summary>
        /// Starts each test with an empty profile, the stand-in camera's log in a file of its own
        /// and IMG2S-0 plugged in.
        /// </summary>
        public CameraTests()
        {
            profile.Unregister(Id);
            Environment.SetEnvironmentVariable("IMG1S2S_CAMERA_LOG", log);
            Environment.SetEnvironmentVariable("IMG1S2S_CAMERA", "IMG2S-0");
        }

        public void Dispose()
        {
            profile.Unregister(Id);
            File.Delete(log);
        }

        private string[] Calls()
        {
            return File.ReadAllLines(log);
        }

        private string[] LastCalls(int count)
        {
            string[] calls = Calls();
            return calls.Skip(calls.Length - count).ToArray();
        }

        private Camera Connect()
        {
            Camera camera = new Camera();
            camera.Connected = true;
            return camera;
        }

        private static void WaitForImage(Camera camera)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!camera.ImageReady && watch.ElapsedMilliseconds < 10000)
                Thread.Sleep(20);
            Assert.True(camera.ImageReady);
        }

        /// <summary>
        /// Opens the setup dialog; once it shows, a WinForms timer hands it to use, then presses OK.
        /// </summary>
        private static void RunSetupDialog(Camera camera, Action<SetupDialogForm> use)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                SetupDialogForm form = Application.OpenForms.OfType<SetupDialogForm>().FirstOrDefault();
                if (form == null)
                    return;
                timer.Stop();
                use(form);
                ((Button)form.AcceptButton).PerformClick();
            };
            timer.Start();
            camera.SetupDialog();
            timer.Dispose();
        }

        [Fact]
        public void RegisterAddsTheDriverEntryAndUnregisterRemovesIt()
        {
            Camera.RegisterASCOM(typeof(Camera));
            Assert.Equal("IMG1S/2S-ValtaNor", profile.GetValue(Id, "", ""));

            Camera.UnregisterASCOM(typeof(Camera));
            Assert.Equal("", profile.GetValue(Id, "", ""));
        }

        [Fact]
        public void ConnectSeedsTheProfileAndSendsTheRegisterSet()
        {
            profile.WriteValue(Id, "Phase2", "3", "");
            profile.WriteValue(Id, "Phase3", "5", "");
            profile.WriteValue(Id, "Phase7", "1", "");
            Camera camera = Connect();

            Assert.True(camera.Connected);
            Assert.Equal(6.45, camera.PixelSizeX);
            Assert.Equal("20", profile.GetValue(Id, "Gain", ""));
            Assert.Equal("false", profile.GetValue(Id, "DisableGuider", ""));
            Assert.Equal("0", profile.GetValue(Id, "Phase1", ""));
            Assert.Equal(new[] {
                "sendRegisterBioCCD IMG2S-0 1436 72 1 0 32 2 0 1 1 0",
                "setBioCCDDigitalGain_INT IMG2S-0 0",
                "setBioCCDGain_INT IMG2S-0 200",
                "setBioCCDWB_INT IMG2S-0 0 0 0 0",
                "setBioCCDExp_INT IMG2S-0 1",
                "beginVideo IMG2S-0",
                "readUSB2B IMG2S-0 3015680",
                "setBioCCDClockADJ2_INT IMG2S-0 0 53 0 1" },
                Calls().SkipWhile(call => !call.StartsWith("sendRegisterBioCCD")));

            camera.Connected = false;
            Assert.False(camera.Connected);
            Assert.Equal("closeCamera ", Calls().Last());

            // A stored "true" disables the guide port as the last step of connecting.
            profile.WriteValue(Id, "DisableGuider", "true", "");
            camera.Connected = true;
            Assert.Equal("setDisableGuider_INT IMG2S-0", Calls().Last());
        }

        [Fact]
        public void ConnectWithNoCameraThrowsAndStaysDisconnected()
        {
            Environment.SetEnvironmentVariable("IMG1S2S_CAMERA", null);
            Camera camera = new Camera();

            Assert.Throws<Exception>(() => camera.Connected = true);
            Assert.False(camera.Connected);
        }

        [Fact]
        public void SetupDialogLoadsAndSavesTheSettingsAndPushesThemWhileConnected()
        {
            Camera camera = Connect();
            profile.WriteValue(Id, "Gain", "40", "");
            profile.WriteValue(Id, "Phase1", "2", "");
            string label = null;
            int gain = -1;
            decimal phase1 = -1;
            RunSetupDialog(camera, form =>
            {
                label = form.LabelCamera.Text;
                gain = form.trackBarGain.Value;
                phase1 = form.numericUpDown1.Value;
                form.numericUpDown2.Value = 3;
                form.numericUpDown3.Value = 5;
                form.trackBarGain.Value = 7;
                form.checkBoxDisableGuider.Checked = true;
            });

            Assert.Equal("Camera:IMG2S connected", label);
            Assert.Equal(40, gain);
            Assert.Equal(2, phase1);
            Assert.Equal("7", profile.GetValue(Id, "Gain", ""));
            Assert.Equal("3", profile.GetValue(Id, "Phase2", ""));
            Assert.Equal("5", profile.GetValue(Id, "Phase3", ""));
            Assert.Equal("true", profile.GetValue(Id, "DisableGuider", ""));
            Assert.Equal(new[] {
                "setBioCCDClockADJ2_INT IMG2S-0 2 53 0 0",
                "setDisableGuider_INT IMG2S-0",
                "setBioCCDGain_INT IMG2S-0 70" },
                LastCalls(3));
        }

        [Fact]
        public void SetupDialogWhileDisconnectedSeedsGainZeroAndSendsNothing()
        {
            Environment.SetEnvironmentVariable("IMG1S2S_CAMERA", "IMG1S-0");
            Camera camera = new Camera();
            string label = null;
            int gain = -1;
            RunSetupDialog(camera, form =>
            {
                label = form.LabelCamera.Text;
                gain = form.trackBarGain.Value;
            });

            Assert.Equal("Camera:IMG1S connected", label);
            Assert.Equal(0, gain);
            Assert.Equal("0", profile.GetValue(Id, "Gain", ""));
            Assert.Equal(new[] { "openCamera IMG1S-0", "closeCamera " }, LastCalls(2));
        }

        [Fact]
        public void ExposureSendsItsMillisecondsAndEndsIdleWithTheImageReady()
        {
            Camera camera = Connect();
            camera.StartExposure(1.2, true);
            Assert.Equal(CameraStates.cameraExposing, camera.CameraState);
            WaitForImage(camera);

            Assert.Equal(CameraStates.cameraIdle, camera.CameraState);
            Assert.Equal(1.2, camera.LastExposureDuration);
            Assert.Equal(new[] { "setBioCCDExp_INT IMG2S-0 1200", "beginVideo IMG2S-0", "readUSB2B IMG2S-0 3015680" },
                LastCalls(3));

            // Not connected, nothing starts.
            int calls = Calls().Length;
            Camera disconnected = new Camera();
            disconnected.StartExposure(1, true);
            Assert.Equal(CameraStates.cameraIdle, disconnected.CameraState);
            Assert.Equal(calls, Calls().Length);
        }

        [Fact]
        public void ImageArrayHoldsTheWindowOfTheRawFrame()
        {
            Camera camera = Connect();
            camera.StartX = 5;
            camera.StartY = 40;
            camera.NumX = 4;
            camera.NumY = 3;
            camera.StartExposure(0.1, true);
            int[,] image = (int[,])camera.ImageArray;

            Assert.Equal(4, image.GetLength(0));
            Assert.Equal(3, image.GetLength(1));
            // The stand-in's words hold their own index: PatchNumber 72 header words, then rows of
            // 1436 with the sensor data 35 columns in and 10 rows down.
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 3; j++)
                    Assert.Equal((72 + (10 + 40 + j) * 1436 + 35 + 5 + i) % 65536, image[i, j]);
            Assert.Equal(image, (int[,])camera.ImageArrayVariant);

            Camera disconnected = new Camera();
            Assert.Throws<Exception>(() => disconnected.ImageArray);
            Assert.Throws<Exception>(() => disconnected.ImageArrayVariant);
        }

        [Fact]
        public void StopExposureEndsTheWaitAndKeepsTheFrame()
        {
            Camera camera = Connect();
            Stopwatch watch = Stopwatch.StartNew();
            camera.StartExposure(5, true);
            Thread.Sleep(200);
            camera.StopExposure();
            WaitForImage(camera);

            Assert.True(watch.ElapsedMilliseconds < 3000);
            Assert.Equal(new[] { "sendForceStop IMG2S-0", "readUSB2B IMG2S-0 3015680" }, LastCalls(2));
        }

        [Fact]
        public void AbortExposureDropsTheFrame()
        {
            Camera camera = Connect();
            camera.StartExposure(1.2, true);
            Thread.Sleep(100);
            camera.AbortExposure();
            Assert.Equal(CameraStates.cameraIdle, camera.CameraState);
            // Unaborted, the worker would read the frame after its 500 ms wait.
            Thread.Sleep(800);

            Assert.False(camera.ImageReady);
            Assert.Equal("sendAbortCapture IMG2S-0", Calls().Last());

            // With no image to come, ImageArray throws instead of waiting for one; so it does
            // before the first exposure.
            Task<object> read = Task.Run(() => camera.ImageArray);
            Assert.Same(read, Task.WhenAny(read, Task.Delay(3000)).Result);
            Assert.IsType<Exception>(read.Exception.InnerException);
            Assert.Throws<Exception>(() => Connect().ImageArray);
        }

        [Fact]
        public void PulseGuideSendsEachDirectionWithItsDuration()
        {
            Camera camera = Connect();
            Thread pulse = new Thread(() => camera.PulseGuide(GuideDirections.guideNorth, 400));
            pulse.Start();
            Thread.Sleep(150);
            Assert.True(camera.IsPulseGuiding);
            pulse.Join();
            Assert.False(camera.IsPulseGuiding);
            camera.PulseGuide(GuideDirections.guideSouth, 20);
            camera.PulseGuide(GuideDirections.guideEast, 30);
            camera.PulseGuide(GuideDirections.guideWest, 40);

            Assert.Equal(new[] {
                "setBioCCDGuider_INT IMG2S-0 2 400",
                "setBioCCDGuider_INT IMG2S-0 4 20",
                "setBioCCDGuider_INT IMG2S-0 1 30",
                "setBioCCDGuider_INT IMG2S-0 8 40" },
                LastCalls(4));
        }

        [Fact]
        public void CCDTemperatureSavesPendingFastSettingsThenThrows()
        {
            Camera camera = Connect();
            Common.C_Gain = 33;
            Common.C_Offset = 7;
            Common.C_ReadoutSpeed = 1;
            Common.FastSettingChanged = true;

            Assert.Throws<Exception>(() => camera.CCDTemperature);
            Assert.False(Common.FastSettingChanged);
            Assert.Equal("33", profile.GetValue(Id, "Gain", ""));
            Assert.Equal("7", profile.GetValue(Id, "Offset", ""));
            Assert.Equal("1", profile.GetValue(Id, "ReadoutSpeed", ""));

            // A readout speed other than 0 or 1 leaves the stored one.
            Common.C_ReadoutSpeed = 2;
            Common.FastSettingChanged = true;
            Assert.Throws<Exception>(() => camera.CCDTemperature);
            Assert.Equal("1", profile.GetValue(Id, "ReadoutSpeed", ""));
        }

        [Fact]
        public void PropertiesNeedingTheConnectionThrowWithoutIt()
        {
            Camera camera = new Camera();
            Assert.Throws<Exception>(() => camera.BinX);
            Assert.Throws<Exception>(() => camera.MaxADU);
            Assert.Throws<Exception>(() => camera.PixelSizeX);
            Assert.Throws<Exception>(() => camera.NumX = 10);
            Assert.Throws<Exception>(() => camera.StartY);
            Assert.Throws<Exception>(() => camera.SetCCDTemperature);
            Assert.Equal(1360, camera.CameraXSize);
            Assert.True(camera.CanPulseGuide);

            // Connected, the IMG1S reports its own pixel size.
            Environment.SetEnvironmentVariable("IMG1S2S_CAMERA", "IMG1S-0");
            camera.Connected = true;
            Assert.Equal(4.65, camera.PixelSizeY);
            Assert.Equal(65535, camera.MaxADU);
            Assert.Equal(1, camera.MaxBinX);
        }
    }
}
