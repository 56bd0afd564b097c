/*
 * Loads the IMG1S2S camera driver type and acts on the first argument: "register" or "unregister"
 * invoke its static COM registration method, "setup" opens its setup dialog, and anything else is
 * an exposure length in seconds. The exposure path connects, exposes a light frame, prints the
 * image size and first pixels, pulse-guides, then disconnects.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using ASCOM.Interface;

namespace Example
{
    /// <summary>
    /// Plays the ASCOM client's part: regasm's registration calls, the setup dialog, or one
    /// exposure through ICamera on the driver that the ProgID names.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            Type driver = Type.GetType("ASCOM.IMG1S2S.Camera, ASCOM.IMG1S2S", true);
            string command = args.Length > 0 ? args[0] : "";
            if (command == "register" || command == "unregister")
            {
                // regasm calls the method that carries the matching attribute.
                Type attribute = command == "register" ? typeof(ComRegisterFunctionAttribute) : typeof(ComUnregisterFunctionAttribute);
                // First throws if no public method carries the attribute, and the null target
                // means that method must be static.
                driver.GetMethods().First(m => m.IsDefined(attribute, false)).Invoke(null, new object[] { driver });
                Console.WriteLine(command + "ed " + driver.FullName);
                return;
            }
            ICamera camera = (ICamera)Activator.CreateInstance(driver);
            if (command == "setup")
            {
                camera.SetupDialog();
                return;
            }
            // Other text must parse as a number or double.Parse throws; with no argument the
            // exposure lasts one second.
            double seconds = args.Length > 0 ? double.Parse(command) : 1;
            camera.Connected = true;
            Console.WriteLine(camera.Description + ", pixel size " + camera.PixelSizeX + " um");
            camera.StartExposure(seconds, true);
            int[,] image = (int[,])camera.ImageArray;
            // Reading [2, 0] needs the first dimension to be at least three long.
            Console.WriteLine("image " + image.GetLength(0) + " x " + image.GetLength(1) + ", first pixels " + image[0, 0] + " " + image[1, 0] + " " + image[2, 0]);
            camera.PulseGuide(GuideDirections.guideNorth, 100);
            Console.WriteLine("pulse-guided north for 100 ms");
            camera.Connected = false;
        }
    }
}
