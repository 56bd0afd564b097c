/*
 * Implements an ASCOM camera driver that drives a USB camera through two native libraries and
 * keeps its settings in the ASCOM profile under s_csDriverID. Setting Connected true tries two
 * device names, opens the one that answers, loads gain and seven phase bytes from the profile, and
 * sends a register block and initial settings. StartExposure waits for the idle state, then runs
 * Exposure on a new thread, which reads the raw frame into the shared ImgData buffer and sets
 * C_ImageReady. ImageArray blocks until that flag is set or the thread ends, then unpacks 16-bit
 * pixels from the buffer past fixed margins. SetupDialog sends the same profile values through a
 * form and reapplies them to an open camera. The caller's thread and the exposure thread share
 * plain fields with no locking: C_CameraState, C_ImageReady, onForceStop and ImgData.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using ASCOM.Interface;
using ASCOM.Helper;

namespace ASCOM.IMG1S2S
{
    /// <summary>
    /// The fixed GUID is the COM class identity that regasm registers, and ClassInterfaceType.None
    /// exposes the class to COM only through ICamera.
    /// </summary>
    [Guid("D045DF0D-02BC-4310-93AB-323DB00E7462")]
    [ClassInterface(ClassInterfaceType.None)]
    public class Camera : ICamera
    {
        /// <summary>
        /// Does no work; the hardware is touched only when Connected is set true or SetupDialog
        /// runs.
        /// </summary>
        public Camera()
        {
        }

        /***********************************************************************************
        * Register or unregister the driver with ASCOM 
        * This method is called by regasm and should either register the ASCOM Chooser with 
        * the COM registry or ensure that it is absent, depending on the value of bRegister
        */
        private static void RegUnregASCOM(bool bRegister)
        {
            // DeviceTypeV is set before Register or Unregister so that the driver ID is recorded
            // under the Camera device type.
            Profile P = new Profile();
			P.DeviceTypeV = "Camera";
            if (bRegister)
			{
                P.Register(s_csDriverID, s_csDriverDescription);
			}
			else
			{
				P.Unregister(s_csDriverID);
			}
			// Profile is a COM object, so its reference is released now rather than at garbage
			// collection; any exception from the release is ignored so that registration itself
			// does not fail on it.
			try
			{
				Marshal.ReleaseComObject(P);
			}
			catch(Exception) {}
            P = null; 
       }

       /// <summary>
       /// regasm calls this when it registers the assembly and calls UnregisterASCOM when it
       /// unregisters it; the Type argument is not used.
       /// </summary>
       [ComRegisterFunction]
       public static void RegisterASCOM(Type t)
       {
           RegUnregASCOM(true);
       }

       [ComUnregisterFunction]
       public static void UnregisterASCOM(Type t)
       {
           RegUnregASCOM(false);
       }

        #region Constants
        /// <summary>
        /// The capability getters below return these flags unchanged; MaxBinX and MaxBinY of 1 mean
        /// only 1x1 binning is reported.
        /// </summary>
        private const bool C_CanAbortExposure = true;
        private const bool C_CanAsymmetricBin = false;
        private const bool C_CanGetCoolerPower = false;
        private const bool C_CanPulseGuide = true;
        private const bool C_CanSetCCDTemperature = false;
        private const bool C_CanStopExposure = true;
        private const double C_ElectronsPerADU = 0.35;
        private const double C_FullWellCapacity = 30000.0;
        private const bool C_HasShutter = false;
        /// <summary>
        /// This is the largest value ImageArray can build from two bytes: 255 + 255 * 256 = 65535.
        /// </summary>
        private const int C_MaxADU = 65535;
        private const short C_MaxBinX = 1;
        private const short C_MaxBinY = 1;
        #endregion

        #region Properties
        /// <summary>
        /// The getter needs a connection, but the setter stores any value without a check, even
        /// when disconnected; ImageArray does not read the binning.
        /// </summary>
        public short BinX
        {
            get
            {
                // This guard throws a plain Exception when not connected, and the same check is
                // repeated on many members below.
                if (C_Connected != true) 
                    throw new Exception("The method or operation is not implemented.");
                return C_BinX;
            }
            set
            {
                C_BinX = value;
            }
        }

        public short BinY
        {
            get
            {
                if (C_Connected != true) 
                    throw new Exception("The method or operation is not implemented.");
                return C_BinY;
            }
            set
            {
                C_BinY = value;
            }
        }

        /// <summary>
        /// When Common.FastSettingChanged is set, Common's gain, offset and readout speed are
        /// written to the profile so later profile reads see them. The getter then throws on every
        /// path, whether or not settings were saved.
        /// </summary>
        public double CCDTemperature
        {
            get
            {
                if (C_Connected != true)
                    throw new Exception("The method or operation is not implemented.");
                if (Common.FastSettingChanged)
                {
                    Profile P = new Profile();
                    P.DeviceTypeV = "Camera";
                    P.WriteValue(s_csDriverID, "Gain", Common.C_Gain.ToString(), "");
                    P.WriteValue(s_csDriverID, "Offset", Common.C_Offset.ToString(), "");
                    // ReadoutSpeed is written only for 0 or 1; any other value leaves the stored
                    // entry as it was.
                    if (Common.C_ReadoutSpeed == 0)
                        P.WriteValue(s_csDriverID, "ReadoutSpeed", "0", "");
                    if (Common.C_ReadoutSpeed == 1)
                        P.WriteValue(s_csDriverID, "ReadoutSpeed", "1", "");
                    // Clearing the flag means the values are written once per change, not on every
                    // read of this property.
                    Common.FastSettingChanged = false;
                }
                throw new Exception("The method or operation is not implemented.");
            }
        }

        /// <summary>
        /// The exposure thread updates this value, and it is readable without a connection.
        /// </summary>
        public CameraStates CameraState
        {
            get { return C_CameraState; }
        }

        /// <summary>
        /// The size is fixed at 1360x1024 whichever device name answered, although the pixel size
        /// differs per device.
        /// </summary>
        public int CameraXSize
        {
            get { return C_CameraXSize; }
        }

        public int CameraYSize
        {
            get { return C_CameraYSize; }
        }

        public bool CanAbortExposure
        {
            get { return C_CanAbortExposure; }
        }

        public bool CanAsymmetricBin
        {
            get { return C_CanAsymmetricBin; }
        }

        public bool CanGetCoolerPower
        {
            get { return C_CanGetCoolerPower; }
        }

        public bool CanPulseGuide
        {
            get { return C_CanPulseGuide; }
        }

        public bool CanSetCCDTemperature
        {
            get { return C_CanSetCCDTemperature; }
        }

        public bool CanStopExposure
        {
            get { return C_CanStopExposure; }
        }

        public bool Connected
        {
            get
            {
                return C_Connected;
            }
            set
            {
                // if true Connect else Disconnect
                if (value == true)
                {
                    // 连接相机
                    // IMG1S/2S
                    Dll.closeCamera("");
                    // Each of the two names is tried in turn and closed again after a success. If
                    // both answer, the second wins because it overwrites DevName and the pixel
                    // size. If neither answers, DevName keeps its earlier value, which on first
                    // use is the field's initial value, and the open below decides the outcome.
                    if (Dll.openCamera("IMG1S-0") == 1)
                    {
                        DevName = "IMG1S-0";
                        C_PixelSizeX = 4.65;
                        C_PixelSizeY = 4.65;
                        Dll.closeCamera("");
                    }
                    if (Dll.openCamera("IMG2S-0") == 1)
                    {
                        DevName = "IMG2S-0";
                        C_PixelSizeX = 6.45;
                        C_PixelSizeY = 6.45;
                        Dll.closeCamera("");
                    }
                    // The chosen device is opened again and stays open for the session; connection
                    // state is set only when this open succeeds.
                    if (Dll.openCamera(DevName) == 1)
                    {
                        C_Connected = true;
                        Profile P = new Profile();
                        P.DeviceTypeV = "Camera";
                        // Missing profile entries get defaults before they are read, so
                        // Convert.ToByte never sees an empty string. Connected defaults Gain to
                        // "20" while SetupDialog defaults it to "0", so whichever runs first
                        // decides the stored value.
                        if (P.GetValue(s_csDriverID, "Gain", "") == "")
                            P.WriteValue(s_csDriverID, "Gain", "20", "");
                        if (P.GetValue(s_csDriverID, "DisableGuider", "") == "")
                            P.WriteValue(s_csDriverID, "DisableGuider", "false", "");
                        if (P.GetValue(s_csDriverID, "Phase1", "") == "")
                            P.WriteValue(s_csDriverID, "Phase1", "0", "");
                        if (P.GetValue(s_csDriverID, "Phase2", "") == "")
                            P.WriteValue(s_csDriverID, "Phase2", "0", "");
                        if (P.GetValue(s_csDriverID, "Phase3", "") == "")
                            P.WriteValue(s_csDriverID, "Phase3", "0", "");
                        if (P.GetValue(s_csDriverID, "Phase4", "") == "")
                            P.WriteValue(s_csDriverID, "Phase4", "0", "");
                        if (P.GetValue(s_csDriverID, "Phase5", "") == "")
                            P.WriteValue(s_csDriverID, "Phase5", "0", "");
                        if (P.GetValue(s_csDriverID, "Phase6", "") == "")
                            P.WriteValue(s_csDriverID, "Phase6", "0", "");
                        if (P.GetValue(s_csDriverID, "Phase7", "") == "")
                            P.WriteValue(s_csDriverID, "Phase7", "0", "");
                        // Convert.ToByte throws for non-numeric text or values outside 0 to 255;
                        // at that point C_Connected is already true and the camera is open.
                        Common.C_Gain = Convert.ToByte(P.GetValue(s_csDriverID, "Gain", ""));
                        Phase1 = Convert.ToByte(P.GetValue(s_csDriverID, "Phase1", ""));
                        Phase2 = Convert.ToByte(P.GetValue(s_csDriverID, "Phase2", ""));
                        Phase3 = Convert.ToByte(P.GetValue(s_csDriverID, "Phase3", ""));
                        Phase4 = Convert.ToByte(P.GetValue(s_csDriverID, "Phase4", ""));
                        Phase5 = Convert.ToByte(P.GetValue(s_csDriverID, "Phase5", ""));
                        Phase6 = Convert.ToByte(P.GetValue(s_csDriverID, "Phase6", ""));
                        Phase7 = Convert.ToByte(P.GetValue(s_csDriverID, "Phase7", ""));
                        // LineSize 1436 matches the PixelX row width that ImageArray uses to step
                        // through rows, and PatchNumber 72 sets the 144-byte header that
                        // ImageArray skips.
                        reg.devname = DevName; // "IMG1S-0 IMG2S-0"
                        reg.LineSize = 1436;
                        reg.PatchNumber = 72;
                        reg.AMPVOLTAGE = 1;
                        reg.BIOCCD_Mode = 1;
                        reg.BIOCCD_Video = 1;
                        reg.DownloadSpeed = 2;
                        reg.SDRAM_Bypass = 0;
                        reg.ShortExposure = 0;
                        reg.SDRAM_MAXSIZE = 32;
                        reg.TransferBIT = 0;
                        // P_Size is the byte count passed to each read and Total_P is the read
                        // count. A default full frame needs bytes up to 144 + (10 + 1024) * 2872 =
                        // 2,969,792, which fits inside 3,015,680, and the 15,000,000-byte ImgData
                        // holds the whole read.
                        P_Size = 3015680;
                        Total_P = 1;
                        Dll.sendRegisterBioCCD(reg);
                        Thread.Sleep(50);
                        Dll.setBioCCDDigitalGain_INT(reg.devname, 0);
                        Thread.Sleep(50);
                        // Gain is sent as ten times the stored byte, so a stored 20 becomes 200,
                        // and the largest byte, 255, gives 2550, which fits a UInt16.
                        Dll.setBioCCDGain_INT(reg.devname, (ushort)(Common.C_Gain * 10));
                        Thread.Sleep(50);
                        Dll.setBioCCDWB_INT(reg.devname, 0, 0, 0, 0);
                        Thread.Sleep(50);
                        Dll.setBioCCDExp_INT(reg.devname, 1);

                        // A one-unit exposure is started and read back into ImgData on the
                        // caller's thread, so setting Connected blocks until that read returns.
                        // C_ImageReady stays false, so ImageArray still throws until an exposure
                        // completes.
                        Dll.beginVideo(reg.devname);
                        Dll.C_readUSB2B(reg.devname, P_Size, Total_P, ImgData, Posi);
                        // Phase1 is sent alone and the other six are packed two per byte, with the
                        // first of each pair in the high nibble: Phase2 = 3 and Phase3 = 5 give 3
                        // * 16 + 5 = 53. A value above 15 overlaps the next nibble, and the byte
                        // cast keeps only the low 8 bits.
                        Dll.setBioCCDClockADJ2_INT(reg.devname, Phase1, (byte)(Phase2 * 16 + Phase3), (byte)(Phase4 * 16 + Phase5), (byte)(Phase6 * 16 + Phase7));
                        // The guider is disabled only if the stored text is exactly "true"; this
                        // setter never re-enables it.
                        if (P.GetValue(s_csDriverID, "DisableGuider", "") == "true")
                            Dll.setDisableGuider_INT(reg.devname);
                    }
                    else
                    {
                        // The failed open is followed by a close, and the flag is cleared before
                        // the exception is thrown.
                        Dll.closeCamera("");
                        C_Connected = false;
                        throw new Exception("The method or operation is not implemented.");
                    }
                }
                else
                {
                    // Disconnecting closes the camera and clears the flag, and nothing else is
                    // reset.
                    Dll.closeCamera("");
                    C_Connected = false;
                }
            }
        }

        /// <summary>
        /// The value is only stored; no cooler command is sent.
        /// </summary>
        public bool CoolerOn
        {
            get
            {
                return C_CoolerOn;
            }
            set
            {
                C_CoolerOn = value;
            }
        }

        /// <summary>
        /// No code in the class assigns C_CoolerPower or C_HeatSinkTemperature, so these getters
        /// return the fields' initial values.
        /// </summary>
        public double CoolerPower
        {
            get { return C_CoolerPower; }
        }

        public string Description
        {
            get { return C_Description; }
        }

        public double ElectronsPerADU
        {
            get { return C_ElectronsPerADU; }
        }

        public double FullWellCapacity
        {
            get { return C_FullWellCapacity; }
        }

        public bool HasShutter
        {
            get { return C_HasShutter; }
        }

        public double HeatSinkTemperature
        {
            get { return C_HeatSinkTemperature; }
        }

        public object ImageArray
        {
            get
            {
                if (C_Connected != true) 
                    throw new Exception("The method or operation is not implemented.");
                // Blocks the caller, polling every 20 ms, while the exposure thread runs and has
                // not set C_ImageReady. With no exposure started, or one aborted, it throws.
                while (C_ImageReady != true && thread != null && thread.IsAlive) 
                    Thread.Sleep(20);
                if (C_ImageReady != true)
                    throw new Exception("No image is ready.");
                // The result is indexed [x, y]. Each raw row holds 1436 two-byte pixels. The read
                // skips the 144-byte header, then 10 + StartY full rows, then 35 + StartX pixels
                // into each row, reads NumX pixels and skips the rest of the row. With the
                // defaults, P starts at 144, reaches 28,864 after ten rows, and 28,934 at the
                // first pixel.
                int[,] I = new int[C_NumX, C_NumY];
                int P = 0;
                int PixelX = 1436;
                int startX = 35 + StartX;
                int startY = 10 + StartY;
                P = reg.PatchNumber * 2;
                for (int j = 0; j < startY; j++)
                    P = P + PixelX * 2;
                for (int j = 0; j < C_NumY; j++)
                {
                    P = P + startX * 2;
                    for (int i = 0; i < C_NumX; i++)
                    {
                        // Pixels are little-endian: the bytes 0x34 and 0x12 give 0x34 + 0x12 * 256
                        // = 4660.
                        I[i, j] = ImgData[P] + ImgData[P + 1] * 256;
                        P = P + 2;
                    }
                    // This skip returns P to the start of the next row. With the defaults it is
                    // 1436 - 35 - 1360 = 41 pixels, so one row advances 2872 bytes. It holds only
                    // while StartX + NumX is at most 1401; beyond that the skip goes negative and
                    // rows overlap.
                    P = P + (PixelX - startX - C_NumX) * 2;
                }
                // A subframe zeroes two rows at the top and bottom and one column at each side.
                // This needs NumY of at least 2, and isSubFrame starts false.
                if (isSubFrame)
                {
                    for (int i = 0; i < C_NumX; i++)
                    {
                        I[i, 0] = 0;
                        I[i, 1] = 0;
                        I[i, C_NumY - 1] = 0;
                        I[i, C_NumY - 2] = 0;
                    }
                    for (int i = 0; i < C_NumY; i++)
                    {
                        I[0, i] = 0;
                        I[C_NumX - 1, i] = 0;
                    }
                }
                return I;
            }
        }

        /// <summary>
        /// Repeats ImageArray's wait and unpacking and returns a new int[,] on each call, so any
        /// change to the layout must be made in both getters.
        /// </summary>
        public object ImageArrayVariant
        {
            get 
            {
                if (C_Connected != true)
                    throw new Exception("The method or operation is not implemented.");
                while (C_ImageReady != true && thread != null && thread.IsAlive)
                {
                    Thread.Sleep(20);
                }
                if (C_ImageReady != true)
                    throw new Exception("No image is ready.");
                int[,] I = new int[C_NumX, C_NumY];
                int P = 0;
                int PixelX = 1436;
                int startX = 35 + StartX;
                int startY = 10 + StartY;
                P = reg.PatchNumber * 2;
                for (int j = 0; j < startY; j++)
                    P = P + PixelX * 2;
                for (int j = 0; j < C_NumY; j++)
                {
                    P = P + startX * 2;
                    for (int i = 0; i < C_NumX; i++)
                    {
                        I[i, j] = ImgData[P] + ImgData[P + 1] * 256;
                        P = P + 2;
                    }
                    P = P + (PixelX - startX - C_NumX) * 2;
                }
                if (isSubFrame)
                {
                    for (int i = 0; i < C_NumX; i++)
                    {
                        I[i, 0] = 0;
                        I[i, 1] = 0;
                        I[i, C_NumY - 1] = 0;
                        I[i, C_NumY - 2] = 0;
                    }
                    for (int i = 0; i < C_NumY; i++)
                    {
                        I[0, i] = 0;
                        I[C_NumX - 1, i] = 0;
                    }
                }
                return I;
            }
        }

        /// <summary>
        /// Exposure sets this flag after its read, and StartExposure clears it.
        /// </summary>
        public bool ImageReady
        {
            get
            {
                if (C_Connected != true) 
                    throw new Exception("The method or operation is not implemented.");
                return C_ImageReady;
            }
        }

        /// <summary>
        /// PulseGuide blocks for the whole pulse, so only another thread can see this value as
        /// true.
        /// </summary>
        public bool IsPulseGuiding
        {
            get { return C_isPulseGuiding; }
        }

        public string LastError
        {
            get
            {
                if (C_Connected != true) 
                    throw new Exception("The method or operation is not implemented.");
                return C_LastError;
            }
        }

        /// <summary>
        /// StartExposure sets this value to the requested seconds after it has started the thread.
        /// </summary>
        public double LastExposureDuration
        {
            get
            {
                if (C_Connected != true) throw new Exception("The method or operation is not implemented.");
                return C_LastExposureDuration;
            }
        }

        public string LastExposureStartTime
        {
            get
            {
                if (C_Connected != true) 
                    throw new Exception("The method or operation is not implemented.");
                return C_LastExposureStartTime;
            }
        }

        public int MaxADU
        {
            get
            {
                if (C_Connected != true) 
                    throw new Exception("The method or operation is not implemented.");
                return C_MaxADU;
            }
        }

        public short MaxBinX
        {
            get
            {
                if (C_Connected != true) 
                    throw new Exception("The method or operation is not implemented.");
                return C_MaxBinX;
            }
        }

        public short MaxBinY
        {
            get
            {
                if (C_Connected != true) 
                    throw new Exception("The method or operation is not implemented.");
                return C_MaxBinY;
            }
        }

        /// <summary>
        /// The setter stores any value without a check. ImageArray uses NumX for both the array
        /// width and the read width, so it is bound by the row limit noted there.
        /// </summary>
        public int NumX
        {
            get
            {
                if (C_Connected != true) 
                    throw new Exception("The method or operation is not implemented.");
                return C_NumX;
            }
            set
            {
                if (C_Connected != true) 
                    throw new Exception("The method or operation is not implemented.");
                C_NumX = value;
            }
        }

        public int NumY
        {
            get
            {
                if (C_Connected != true)
                    throw new Exception("The method or operation is not implemented.");
                return C_NumY;
            }
            set
            {
                if (C_Connected != true)
                    throw new Exception("The method or operation is not implemented.");
                C_NumY = value;
            }
        }

        /// <summary>
        /// The value is set during connection by the device name that answered; before that, the
        /// getter throws.
        /// </summary>
        public double PixelSizeX
        {
            get
            {
                if (C_Connected != true)
                    throw new Exception("The method or operation is not implemented.");
                return C_PixelSizeX;
            }
        }

        public double PixelSizeY
        {
            get
            {
                if (C_Connected != true) 
                    throw new Exception("The method or operation is not implemented.");
                return C_PixelSizeY;
            }
        }

        /// <summary>
        /// Each direction maps to its own command code. Duration is cast to ushort, so 70000 is
        /// sent as 4464, while Thread.Sleep waits the full int. If no direction matches, nothing is
        /// sent but the call still sleeps. There is no connection check.
        /// </summary>
        public void PulseGuide(GuideDirections Direction, int Duration)
        {
            ushort duration = (ushort)Duration;
            C_isPulseGuiding = true;
            if (Direction == GuideDirections.guideNorth)
                Dll.setBioCCDGuider_INT(reg.devname, 2, duration);
            if (Direction == GuideDirections.guideSouth)
                Dll.setBioCCDGuider_INT(reg.devname, 4, duration);
            if (Direction == GuideDirections.guideEast)
                Dll.setBioCCDGuider_INT(reg.devname, 1, duration);
            if (Direction == GuideDirections.guideWest)
                Dll.setBioCCDGuider_INT(reg.devname, 8, duration);
            Thread.Sleep(Duration);
            C_isPulseGuiding = false;
        }

        /// <summary>
        /// Only the target is stored; no temperature command is sent.
        /// </summary>
        public double SetCCDTemperature
        {
            get
            {
                if (C_Connected != true)
                    throw new Exception("The method or operation is not implemented.");
                return C_TargetTemp;
            }
            set
            {
                if (C_Connected != true)
                    throw new Exception("The method or operation is not implemented.");
                C_TargetTemp = value;
            }
        }

        /// <summary>
        /// Probes the camera, fills the form from the profile, shows it, saves the form's values,
        /// re-reads them and reapplies them to a connected camera. The probe here uses else-if, so
        /// the first device name wins, whereas in Connected the second wins when both answer.
        /// </summary>
        public void SetupDialog()
        {
            Profile P = new Profile();
            P.DeviceTypeV = "Camera";
            SetupDialogForm F = new SetupDialogForm();
            // The camera is closed before the probe even when C_Connected is true.
            Dll.closeCamera("");
            if (Dll.openCamera("IMG1S-0") == 1)
            {
                F.LabelCamera.Text = "Camera:IMG1S connected";
                DevName = "IMG1S-0";
                Dll.closeCamera("");
            }
            else
            {
                if (Dll.openCamera("IMG2S-0") == 1)
                {
                    F.LabelCamera.Text = "Camera:IMG2S connected";
                    DevName = "IMG2S-0";
                    Dll.closeCamera("");
                }
                else
                {
                    F.LabelCamera.Text = "Camera:Not connected";
                }
            }
            // The Gain default here is "0", not the "20" that Connected writes.
            if (P.GetValue(s_csDriverID, "Gain", "") == "")
                P.WriteValue(s_csDriverID, "Gain", "0", "");
            if (P.GetValue(s_csDriverID, "DisableGuider", "") == "")
                P.WriteValue(s_csDriverID, "DisableGuider", "false", "");
            if (P.GetValue(s_csDriverID, "Phase1", "") == "")
                P.WriteValue(s_csDriverID, "Phase1", "0", "");
            if (P.GetValue(s_csDriverID, "Phase2", "") == "")
                P.WriteValue(s_csDriverID, "Phase2", "0", "");
            if (P.GetValue(s_csDriverID, "Phase3", "") == "")
                P.WriteValue(s_csDriverID, "Phase3", "0", "");
            if (P.GetValue(s_csDriverID, "Phase4", "") == "")
                P.WriteValue(s_csDriverID, "Phase4", "0", "");
            if (P.GetValue(s_csDriverID, "Phase5", "") == "")
                P.WriteValue(s_csDriverID, "Phase5", "0", "");
            if (P.GetValue(s_csDriverID, "Phase6", "") == "")
                P.WriteValue(s_csDriverID, "Phase6", "0", "");
            if (P.GetValue(s_csDriverID, "Phase7", "") == "")
                P.WriteValue(s_csDriverID, "Phase7", "0", "");
            Phase1 = Convert.ToByte(P.GetValue(s_csDriverID, "Phase1", ""));
            Phase2 = Convert.ToByte(P.GetValue(s_csDriverID, "Phase2", ""));
            Phase3 = Convert.ToByte(P.GetValue(s_csDriverID, "Phase3", ""));
            Phase4 = Convert.ToByte(P.GetValue(s_csDriverID, "Phase4", ""));
            Phase5 = Convert.ToByte(P.GetValue(s_csDriverID, "Phase5", ""));
            Phase6 = Convert.ToByte(P.GetValue(s_csDriverID, "Phase6", ""));
            Phase7 = Convert.ToByte(P.GetValue(s_csDriverID, "Phase7", ""));
            F.numericUpDown1.Value = Phase1;
            F.numericUpDown2.Value = Phase2;
            F.numericUpDown3.Value = Phase3;
            F.numericUpDown4.Value = Phase4;
            F.numericUpDown5.Value = Phase5;
            F.numericUpDown6.Value = Phase6;
            F.numericUpDown7.Value = Phase7;
            F.labelGainNum.Text = P.GetValue(s_csDriverID, "Gain", "");
            F.trackBarGain.Value = Convert.ToByte(P.GetValue(s_csDriverID, "Gain", ""));
            // Any stored text other than exactly "false" checks the box.
            if (P.GetValue(s_csDriverID, "DisableGuider", "") == "false")
                F.checkBoxDisableGuider.Checked = false;
            else
                F.checkBoxDisableGuider.Checked = true;
            // Whatever result the dialog returns, the form's current values are saved afterward.
            F.ShowDialog();

            P.WriteValue(s_csDriverID, "Gain", F.trackBarGain.Value.ToString(), "");
            P.WriteValue(s_csDriverID, "Phase1", F.numericUpDown1.Value.ToString(), "");
            P.WriteValue(s_csDriverID, "Phase2", F.numericUpDown2.Value.ToString(), "");
            P.WriteValue(s_csDriverID, "Phase3", F.numericUpDown3.Value.ToString(), "");
            P.WriteValue(s_csDriverID, "Phase4", F.numericUpDown4.Value.ToString(), "");
            P.WriteValue(s_csDriverID, "Phase5", F.numericUpDown5.Value.ToString(), "");
            P.WriteValue(s_csDriverID, "Phase6", F.numericUpDown6.Value.ToString(), "");
            P.WriteValue(s_csDriverID, "Phase7", F.numericUpDown7.Value.ToString(), "");
            if (F.checkBoxDisableGuider.Checked != true)
                P.WriteValue(s_csDriverID, "DisableGuider", "false", "");
            else
                P.WriteValue(s_csDriverID, "DisableGuider", "true", "");
            // The fields are re-read from the profile after the form is disposed, so C_Gain and
            // the phase bytes match what was stored.
            F.Dispose();
            Common.C_Gain = Convert.ToByte(P.GetValue(s_csDriverID, "Gain", ""));
            Phase1 = Convert.ToByte(P.GetValue(s_csDriverID, "Phase1", ""));
            Phase2 = Convert.ToByte(P.GetValue(s_csDriverID, "Phase2", ""));
            Phase3 = Convert.ToByte(P.GetValue(s_csDriverID, "Phase3", ""));
            Phase4 = Convert.ToByte(P.GetValue(s_csDriverID, "Phase4", ""));
            Phase5 = Convert.ToByte(P.GetValue(s_csDriverID, "Phase5", ""));
            Phase6 = Convert.ToByte(P.GetValue(s_csDriverID, "Phase6", ""));
            Phase7 = Convert.ToByte(P.GetValue(s_csDriverID, "Phase7", ""));
            // The camera is closed and reopened by name, and stays open only while connected. If
            // no model was found, DevName still holds its earlier value.
            Dll.closeCamera("");

            // When the camera is connected, the new phases, guider setting and gain are sent,
            // using the same nibble packing and gain scaling as Connected. When it is not
            // connected, the camera is closed again.
            if (Dll.openCamera(DevName) == 1)
            {
                reg.devname = DevName;
                if (C_Connected == true)
                {
                    Dll.setBioCCDClockADJ2_INT(reg.devname, Phase1, (byte)(Phase2 * 16 + Phase3), (byte)(Phase4 * 16 + Phase5), (byte)(Phase6 * 16 + Phase7));
                    Thread.Sleep(50);
                    if (P.GetValue(s_csDriverID, "DisableGuider", "") == "true")
                        Dll.setDisableGuider_INT(reg.devname);
                    Thread.Sleep(50);
                    Dll.setBioCCDGain_INT(reg.devname, (ushort)(Common.C_Gain * 10));
                }
                else
                    Dll.closeCamera("");
            }
        }

        /// <summary>
        /// A call while not connected returns silently. Otherwise the caller spins in 10 ms steps
        /// with no timeout until the state is idle. Duration is in seconds and becomes
        /// milliseconds, so 2.5 gives 2500. The Light argument is not read.
        /// </summary>
        public void StartExposure(double Duration, bool Light)
        {
            if (C_Connected == true)
            {
                while (C_CameraState != CameraStates.cameraIdle)
                {
                    Thread.Sleep(10);
                }
                int time;
                time = (int)(Duration * 1000);
                C_ImageReady = false;
                C_CameraState = CameraStates.cameraExposing;
                // The anonymous delegate captures time. The thread field is replaced on every
                // start, and ImageArray and AbortExposure act on the latest thread.
                thread = new Thread(delegate() { Exposure(time); });
                thread.Start();
                C_LastExposureDuration = Duration;
            }
        }

        #endregion

        #region Methods

        public void ChangeStartValue(int Binning)
        {

        }

        /// <summary>
        /// Runs on the worker thread. It waits in 500 ms steps, numbering Duration / 500 - 1, so
        /// the sleep ends about one step early and the blocking read covers the rest. For example,
        /// 2500 ms gives 4 steps, or 2000 ms, and 500 or less gives no sleep. StopExposure ends the
        /// wait at the next 500 ms check.
        /// </summary>
        public void Exposure(int Duration)  // Duration in msec 
        {
            ChangeStartValue(C_BinX);
            Dll.setBioCCDExp_INT(reg.devname, (UInt64)Duration);
            Dll.beginVideo(reg.devname);
            C_CameraState = CameraStates.cameraExposing;
            if (Duration > 500)
            {
                int steps;
                steps = Duration / 500 - 1;
                while (steps > 0 && !onForceStop)
                {
                    Thread.Sleep(500);
                    steps = steps - 1;
                }
            }
            // Reset so that a stop request does not shorten the next exposure.
            onForceStop = false;
            //从相机取图
            C_CameraState = CameraStates.cameraReading;
            
            // The read blocks, writing into the shared ImgData buffer, which ImageArray reads only
            // after C_ImageReady is set.
            Dll.C_readUSB2B(reg.devname, P_Size, Total_P, ImgData, Posi);

            // cameraDownload is overwritten at once, so pollers see the state go from reading to
            // idle. Idle is set before C_ImageReady, so a client can briefly see idle while
            // ImageReady is still false.
            C_CameraState = CameraStates.cameraDownload;
            C_CameraState = CameraStates.cameraIdle;
            C_ImageReady = true;
        }

        /// <summary>
        /// The value is stored without a check and added to ImageArray's fixed margins of 35
        /// columns and 10 rows.
        /// </summary>
        public int StartX
        {
            get
            {
                if (C_Connected != true) 
                    throw new Exception("The method or operation is not implemented.");
                return C_StartX;
            }
            set
            {
                if (C_Connected != true) 
                    throw new Exception("The method or operation is not implemented.");
                C_StartX = value;
            }
        }

        public int StartY
        {
            get
            {
                if (C_Connected != true) 
                    throw new Exception("The method or operation is not implemented.");
                return C_StartY;
            }
            set
            {
                if (C_Connected != true) 
                    throw new Exception("The method or operation is not implemented.");
                C_StartY = value;
            }
        }

        /// <summary>
        /// While exposing, this sets onForceStop and sends the stop command; the worker still reads
        /// the frame, so ImageReady becomes true. In the reading state it sets cameraWaiting, which
        /// Exposure later overwrites with idle.
        /// </summary>
        public void StopExposure()
        {
            if (C_CameraState == CameraStates.cameraExposing)
            {
                //在曝光中停止曝光，取回全部图像后退出
                //取完全部图像
                onForceStop = true;
                Dll.sendForceStop(DevName);
            }
            else
            {
                if (C_CameraState == CameraStates.cameraReading)
                {
                    C_CameraState = CameraStates.cameraWaiting;
                }
            }
        }

        /// <summary>
        /// While exposing, this sends the abort command, aborts the worker thread and sets the
        /// state to idle. C_ImageReady stays false from StartExposure, so ImageArray then throws.
        /// onForceStop is left unchanged.
        /// </summary>
        public void AbortExposure()
        {
            if (C_CameraState == CameraStates.cameraExposing)
            {
                // 在曝光中途其中曝光，取消当前曝光，不取已经走掉的图像，直接退出
                Dll.sendAbortCapture(DevName);
                thread.Abort();
                C_CameraState = CameraStates.cameraIdle;
            }
            else
            {
                if (C_CameraState == CameraStates.cameraReading)
                {
                    C_CameraState = CameraStates.cameraWaiting;
                }
            }
        }

        #endregion

        #region private static member
        /// <summary>
        /// This ID is the key for registration and for every profile read and write in the class.
        /// </summary>
        private static string s_csDriverID = "ASCOM.IMG1S2S.Camera";
        private static string s_csDriverDescription = "IMG1S/2S-ValtaNor";

        #endregion

        #region private field

        /// <summary>
        /// FastSetting
        /// </summary>
        private FastSetting FS = new FastSetting();        
        private bool C_Connected = false;
        private CameraStates C_CameraState = CameraStates.cameraIdle;
        private bool C_ImageReady = false;
        private bool isPulseGuiding = false;
        private bool C_isPulseGuiding = false;
        private int seconds = 0;
        private bool isSubFrame = false;
        /// <summary>
        /// The region defaults to the full 1360x1024 frame, the same size that CameraXSize and
        /// CameraYSize report.
        /// </summary>
        private int C_NumX = 1360;
        private int C_NumY = 1024;
        private int C_StartX = 0;
        private int C_StartY = 0;
        private int C_StandardStartX = 0;
        private int C_StandardStartY = 0;
        private int C_CameraXSize = 1360;
        private int C_CameraYSize = 1024;
        private bool C_ShowEffArea = false;
        private bool C_CoolerOn = false;
        private double C_TargetTemp = -10.0;
        private double C_CoolerPower = 0.0;
        private double C_HeatSinkTemperature = 40.0;
        private double C_CCDTEMP = 25.0;
        private Thread thread; //线程
        private short C_BinX = 1;
        private short C_BinY = 1;
        private string C_LastError = "";
        private double C_LastExposureDuration = 0.0;
        private string C_LastExposureStartTime = "";
        private string C_Description = "NORRETIA IMG1S/2S";
        private double C_PixelSizeX = 4.65;
        private double C_PixelSizeY = 4.65;

        /// <summary>
        /// Both values are set in Connected and passed to every read.
        /// </summary>
        private UInt32 P_Size, Total_P;
        /// <summary>
        /// Holds the most recently probed device name; StopExposure and AbortExposure use it
        /// directly, and other calls use reg.devname, which is copied from it.
        /// </summary>
        private string DevName = "IMG00-0";
        private UInt32[] PatchNumber = new uint[1];
        /// <summary>
        /// One buffer is reused by every read. It must be at least P_Size bytes long, because the
        /// native read receives a pointer and no length.
        /// </summary>
        private byte[] ImgData = new byte[15000000];
        /// <summary>
        /// A one-element array pinned for each read; its value is not read here.
        /// </summary>
        private UInt32[] Posi = new uint[1];
        private double[] currentTemp = new double[1];
        private byte[] currentPWM = new byte[1];

        /// <summary>
        /// StopExposure writes this flag on the caller's thread, and the exposure worker reads and
        /// resets it.
        /// </summary>
        private bool onForceStop = false;
        /// <summary>
        /// The values are loaded from the profile; Phase1 is sent alone and Phase2 to Phase7 are
        /// packed in nibble pairs.
        /// </summary>
        private byte Phase1;
        private byte Phase2;
        private byte Phase3;
        private byte Phase4;
        private byte Phase5;
        private byte Phase6;
        private byte Phase7;


        #endregion
  
        #region Dll
        /// <summary>
        /// P/Invoke declarations for the two native libraries, plus wrappers that pin managed
        /// arrays for pointer parameters.
        /// </summary>
        public class Dll
        {
            #region dll

            // 获得相机是否存在
            [DllImport("QHYCAM.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
            public static extern byte checkCamera([MarshalAs(UnmanagedType.LPStr)]string devname);
            // 关闭相机
            [DllImport("QHYCAM.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
            public static extern byte closeCamera([MarshalAs(UnmanagedType.LPStr)]string devname);
            // 打开相机
            [DllImport("QHYCAM.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
            public static extern byte openCamera([MarshalAs(UnmanagedType.LPStr)]string devname);
            // 读图像
            [DllImport("QHYCAM.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
            public static unsafe extern byte readUSB2B([MarshalAs(UnmanagedType.LPStr)]string devname, UInt32 P_size, UInt32 Total_P, byte* ImgData, UInt32* Posi);
            // 读相机型号
            [DllImport("QHYCAM.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
            public static unsafe extern void getCameraCode([MarshalAs(UnmanagedType.LPStr)]string devname, byte* buffer);
            // 开始视频模式传输，曝光时间到以后自动停止传输
            [DllImport("QHYCAM.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
            public static extern void beginVideo([MarshalAs(UnmanagedType.LPStr)]string devname);
            // 强制停止传输，停止视频模式传输
            [DllImport("QHYCAM.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
            public static extern void sendForceStop([MarshalAs(UnmanagedType.LPStr)]string devname);
            //停止当前传输
            [DllImport("QHYCAM.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
            public static extern void sendAbortCapture([MarshalAs(UnmanagedType.LPStr)]string devname);
            //温度控制
            [DllImport("QHYCAM.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
            public static unsafe extern void TempControl([MarshalAs(UnmanagedType.LPStr)]string devname, double targetTemp, byte maxPWM, double* currentTemp, byte* currentPWM);

            //注册CCD
            [DllImport("bioCCDDLL.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
            public static extern void sendRegisterBioCCD(BIOREG reg);
            //写寄存器
            [DllImport("bioCCDDLL.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
            public static extern void setBioCCDRegister_INT(BIOREG reg);
            //设置图像曝光时间
            [DllImport("bioCCDDLL.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
            public static extern void setBioCCDExp_INT([MarshalAs(UnmanagedType.LPStr)]string devname, UInt64 ExpTime);
            //设置视频曝光时间
            [DllImport("bioCCDDLL.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
            public static extern void setBioCCDLiveExp_INT([MarshalAs(UnmanagedType.LPStr)]string devname, UInt16 VideoExpTime);
            //设置增益
            [DllImport("bioCCDDLL.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
            public static extern void setBioCCDGain_INT([MarshalAs(UnmanagedType.LPStr)]string devname, UInt16 gain);
            //设置白平衡
            [DllImport("bioCCDDLL.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
            public static extern void setBioCCDWB_INT([MarshalAs(UnmanagedType.LPStr)]string devname, byte g0, byte g1, byte g2, byte g3);
            //设置数字增益
            [DllImport("bioCCDDLL.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
            public static extern void setBioCCDDigitalGain_INT([MarshalAs(UnmanagedType.LPStr)]string devname, byte gain);
            //设置4通道相位
            [DllImport("bioCCDDLL.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
            public static extern void setBioCCDClockADJ2_INT([MarshalAs(UnmanagedType.LPStr)]string devname, byte ClockADJ_0, byte ClockADJ_1, byte ClockADJ_2, byte ClockADJ_3);
            //设置外触发功能
            [DllImport("bioCCDDLL.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
            public static extern void setBioCCDTrigEnable_INT([MarshalAs(UnmanagedType.LPStr)]string devname, byte TrigEnable);
            //驱动导星程序
            [DllImport("bioCCDDLL.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
            public static extern void setBioCCDGuider_INT([MarshalAs(UnmanagedType.LPStr)]string devname, byte guideCommand, UInt16 guidePulse);
            //关闭导星端口
            [DllImport("bioCCDDLL.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
            public static extern void setDisableGuider_INT([MarshalAs(UnmanagedType.LPStr)]string devname);
            
            //相位处理
            [DllImport("bioCCDDLL.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
            public static unsafe extern void convertTwoFieldCCD14BIT(byte* ImgData, int x, int y, UInt16 PatchNumber);
            //相位处理 
            [DllImport("bioCCDDLL.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
            public static unsafe extern void convertTwoFieldCCD8BIT(byte* ImgData, int x, int y, UInt16 PatchNumber);
            
            /// <summary>
            /// Each C_ wrapper pins its array with fixed and passes the raw pointer. The pin ends
            /// when the call returns, so the native routine must be done with the pointer by then.
            /// </summary>
            public static unsafe void C_convertTwoFieldCCD14BIT(byte[] ImgData, int x, int y, UInt16 PatchNumber)
            {
                fixed (byte* ptr = ImgData)
                {
                    convertTwoFieldCCD14BIT(ptr, x, y, PatchNumber);
                }
            }
            public static unsafe void C_convertTwoFieldCCD8BIT(byte[] ImgData, int x, int y, UInt16 PatchNumber)
            {
                fixed (byte* ptr = ImgData)
                {
                    convertTwoFieldCCD8BIT(ptr, x, y, PatchNumber);
                }
            }
            /// <summary>
            /// currentTemp and currentPWM receive outputs and must not be empty, because fixed on
            /// an empty array yields a null pointer.
            /// </summary>
            public static unsafe void C_TempControl(string devname, double targetTemp, byte maxPWM, double[] currentTemp, byte[] currentPWM)
            {
                fixed (double* pctemp = currentTemp)
                {
                    fixed (byte* ppwm = currentPWM)
                    {
                        TempControl(devname, targetTemp, maxPWM, pctemp, ppwm);
                    }
                }
            }
            public static unsafe void C_getCameraCode(string devname, byte[] buffer)
            {
                fixed (byte* ptr = buffer)
                {
                    getCameraCode(devname, ptr);
                }
            }
            /// <summary>
            /// The native read writes up to P_size bytes into ImgData and updates Posi; the array
            /// lengths are not passed, so the caller must size both arrays.
            /// </summary>
            public static unsafe void C_readUSB2B(string devname, UInt32 P_size, UInt32 Total_P, byte[] ImgData, UInt32[] Posi)
            {
                fixed (byte* ptr1 = ImgData)
                {
                    fixed (UInt32* ptr2 = Posi)
                    {
                        readUSB2B(devname, P_size, Total_P, ptr1, ptr2);
                    }

                }
            }
            #endregion
        }

        /// <summary>
        /// Passed by value to the native register call. C# structs default to sequential layout, so
        /// the field order and widths must stay as they are.
        /// </summary>
        public struct BIOREG
        {
            //相机标识名
            public String devname; //"IMG1S-0" "IMG2S-0"
            public UInt16 LineSize;
            public Int16 PatchNumber;
            public Byte AMPVOLTAGE;
            public Byte ShortExposure;
            public Byte SDRAM_MAXSIZE;  
            public Byte DownloadSpeed;
            public Byte TransferBIT;
            public Byte BIOCCD_Mode;
            public Byte BIOCCD_Video;
            public Byte SDRAM_Bypass;


        }
        /// <summary>
        /// One register block per driver instance; Connected fills it, and its devname names the
        /// device for most per-device calls.
        /// </summary>
        BIOREG reg;

        #endregion

      
    }
}
