/*
 * Runs one camera session against an index server and prints each step's result to the console. It
 * registers a play-result callback, connects, and plays a camera into a window handle. It then
 * sends a left turn and its stop, captures a bitmap to the temp folder, stops play and
 * disconnects, in that order. The server address comes from the first argument and defaults to the
 * local machine.
 */
using System;
using System.IO;
using DorriRo.Video.SDK;

namespace DorriRo.Video.SDK.Example
{
    /// <summary>
    /// Plays a camera through the index server on this machine, turns it left and captures a picture.
    /// </summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            string server = args.Length > 0 ? args[0] : "127.0.0.1";
            int camera = 1;
            IntPtr window = new IntPtr(1);

            // Assigned before connecting, so any play result the engine reports during Play
            // already reaches the console.
            StreamPlayEngine.startPlay = (nCamera, nResult) => Console.WriteLine($"play result of camera {nCamera}: {nResult}");
            StreamPlayEngine.Connect2Server(server, 9000, 1);
            Console.WriteLine($"Connect2Server {server}: connected");

            var engine = new StreamPlayEngine();
            int result = engine.Play(camera, window);
            Console.WriteLine($"Play camera {camera}: {result} {engine.GetErrorMessage(result)}");

            // The stop is sent right after the start, so the camera turns only for the time
            // between the two calls.
            PTZControlEngine.TurnLeft(camera);
            Console.WriteLine($"TurnLeft camera {camera}: sent");
            PTZControlEngine.StopTurnLeft(camera);
            Console.WriteLine($"StopTurnLeft camera {camera}: sent");

            string picture = Path.Combine(Path.GetTempPath(), "camera1.bmp");
            Console.WriteLine($"CapturePicture {picture}: {StreamPlayEngine.CapturePicture(camera, picture)}");

            // Play is stopped with the same camera and window it was started with, and this
            // happens before the connection is closed.
            Console.WriteLine($"StopPlay: {engine.StopPlay(camera, window)}");
            StreamPlayEngine.DisConnect();
        }
    }
}
