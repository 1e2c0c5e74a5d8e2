using System.Runtime.InteropServices;
using UnityEngine;


namespace Sony
{
    namespace PS4
    {
        namespace PSVR
        {
            /// <summary>
            /// The Main VR Samples Framework
            /// This framework is used for quickly setting up a VR project using Unity.
            /// 
            /// The framework provides a simple way to obtain and send audio to vrauethd.
            /// The framework also provides a call back registrer for getting event based
            /// response from vrauethd.
            /// </summary>
            public class Main
            {
                public delegate int eventHandler(int PSVRevent, string input);

                //Registration function for handling asynchronous calls from the PSVR Samples Framework
                //Usually VR effect events
                [DllImport("PSVR_plugin", EntryPoint = "RegisterEventHandler")]
                static public extern void RegisterEventHandler(eventHandler callback);

                //Function to pass an array of mono floats to the PSVR Samples Framework for processing.
                //Size is the number of samples/size of audio data in the array
                [DllImport("PSVR_plugin", EntryPoint = "BeginPSVRProcessing")]
                static public extern void BeginPSVRProcessing(float[] data, int size);

                //Initialize the PSVR plugin to be used with Unity.
                [DllImport("PSVR_plugin", EntryPoint = "InitialisePSVR", CharSet = CharSet.Ansi)]
                static public extern void InitialisePSVR(string VRCpath, string GNDpath);

                //Terminate the PSVR plugin once the PSVR sound is no longer needed.
                [DllImport("PSVR_plugin", EntryPoint = "TerminatePSVR")]
                static public extern void TerminatePSVR();

                //Polling function to check the status of previously submitted PSVRevents.
                //UpdatePSVR needs to be called in order for a event callback to be sent to the application.
                [DllImport("PSVR_plugin", EntryPoint = "UpdatePSVR")]
                static public extern void UpdatePSVR();

                //Provide and AudioClip from a Unity audio source to the PSVR plug-in
                //Converts an AudioClip to a mono float array and passes the data to vrauethd.
                public static int ProcessAudioClip(AudioClip audioClip)
                {
                    int numSamples = audioClip.samples;
                    int channels = audioClip.channels;
                    // AudioClip.samples counts per channel, so the buffer needs samples * channels
                    // floats for interleaved data.
                    float[] data = new float[numSamples * channels];

                    audioClip.GetData(data, 0);
                    for (int i = 0; i < numSamples; i++)
                    {
                        //average each interleaved frame's channels into sample i (it comes before the frame)
                        float sum = 0;
                        for (int c = 0; c < channels; c++)
                        {
                            sum += data[i * channels + c];
                        }
                        // Writing in place works because index i never passes i * channels, so
                        // each write lands on a slot already read. For stereo, i = 1 reads data[2]
                        // and data[3] and writes data[1], which held R0 from frame 0. With one
                        // channel, each sample is left as it was.
                        data[i] = sum / channels;
                    }
                    // Only the first numSamples entries hold the mono mix; the rest still holds
                    // interleaved input, so size is numSamples, not data.Length. A stereo clip of
                    // 1000 samples fills 2000 floats but passes 1000.
                    BeginPSVRProcessing(data, numSamples);
                    // Always returns 0.
                    return 0;
                }
            }
        }
    }
}
