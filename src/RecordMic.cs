/*
 * Records from the default microphone at 44100 Hz and turns the resulting AudioClip into bytes in
 * two ways. SaveRecord and the MP3 encoder both go through ToPcm, which clamps the clip's float
 * samples and scales them to 16-bit integers. SaveRecord writes those samples after a 44-byte WAV
 * header. The MP3 path hands them to LAME's C functions through P/Invoke in a fixed order: init,
 * set parameters, init_params, encode, flush, close.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// Records from the microphone, saves a clip as a WAV file and encodes a clip to MP3 through the
/// system's LAME library.
/// </summary>
public class RecordMic
{
    public enum EncodeFormat
    {
        Wave,
    }

    const int nFrequency = 44100;

    public static AudioClip StartRecord(AudioClip clip, int nSeconds)
    {
        // Ending any running recording first means each call starts a fresh clip.
        StopRecord();
        // A null device name selects the default device; with loop set to false, recording stops
        // once nSeconds are filled.
        return Microphone.Start(null, false, nSeconds, nFrequency);
    }

    public static void StopRecord()
    {
        if (Microphone.IsRecording(null))
        {
            Microphone.End(null);
        }
    }

    /// <summary>Writes the clip as 16 bit PCM WAV at path, making its folder.</summary>
    public static void SaveRecord(AudioClip clip, EncodeFormat format, string path)
    {
        // GetDirectoryName of a bare file name is empty, and CreateDirectory throws on that, so
        // path needs a folder part.
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        short[] pcm = ToPcm(clip);
        using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
        {
            writer.Write(new[] { 'R', 'I', 'F', 'F' });
            // The RIFF size excludes "RIFF" and this field: 36 header bytes plus 2 per sample, so
            // 44100 mono samples give 88236.
            writer.Write(36 + pcm.Length * 2);
            writer.Write(new[] { 'W', 'A', 'V', 'E', 'f', 'm', 't', ' ' });
            // A 16-byte fmt chunk holding format 1, plain PCM.
            writer.Write(16);
            writer.Write((short)1);
            writer.Write((short)clip.channels);
            writer.Write(clip.frequency);
            // Byte rate is frequency × channels × 2, for example 176400 for 44100 Hz stereo; block
            // align is channels × 2.
            writer.Write(clip.frequency * clip.channels * 2);
            writer.Write((short)(clip.channels * 2));
            writer.Write((short)16);
            writer.Write(new[] { 'd', 'a', 't', 'a' });
            // Size of the data chunk in bytes.
            writer.Write(pcm.Length * 2);
            foreach (short s in pcm)
            {
                writer.Write(s);
            }
        }
    }

    static short[] ToPcm(AudioClip clip)
    {
        // clip.samples counts samples per channel, so this buffer holds all channels interleaved.
        float[] samples = new float[clip.samples * clip.channels];
        clip.GetData(samples, 0);
        short[] pcm = new short[samples.Length];
        for (int i = 0; i < samples.Length; i++)
        {
            // Clamping keeps out-of-range floats from wrapping; 1.0 becomes 32767 and -1.0 becomes
            // -32767, so -32768 never occurs.
            pcm[i] = (short)(Mathf.Clamp(samples[i], -1f, 1f) * short.MaxValue);
        }
        return pcm;
    }

    const string strLame = "libmp3lame.so.0";
    [DllImport(strLame)] static extern IntPtr lame_init();
    [DllImport(strLame)] static extern int lame_set_in_samplerate(IntPtr gf, int rate);
    [DllImport(strLame)] static extern int lame_set_num_channels(IntPtr gf, int channels);
    [DllImport(strLame)] static extern int lame_set_brate(IntPtr gf, int kbps);
    [DllImport(strLame)] static extern int lame_init_params(IntPtr gf);
    [DllImport(strLame)] static extern int lame_encode_buffer_interleaved(IntPtr gf, short[] pcm, int samples, byte[] mp3buf, int size);
    [DllImport(strLame)] static extern int lame_encode_buffer(IntPtr gf, short[] left, short[] right, int samples, byte[] mp3buf, int size);
    [DllImport(strLame)] static extern int lame_encode_flush(IntPtr gf, byte[] mp3buf, int size);
    [DllImport(strLame)] static extern int lame_close(IntPtr gf);

    /// <summary>The clip encoded as MP3 at the given bit rate.</summary>
    public static byte[] ConvertWaveClipToMp3byteArrayFile(AudioClip clip, int kbps)
    {
        short[] pcm = ToPcm(clip);
        // The count per channel; pcm holds channels × this many values.
        int nSamples = pcm.Length / clip.channels;
        IntPtr gf = lame_init();
        lame_set_in_samplerate(gf, clip.frequency);
        lame_set_num_channels(gf, clip.channels);
        lame_set_brate(gf, kbps);
        lame_init_params(gf);
        // The buffer allows 1.25 bytes per sample plus spare room; 44100 samples per channel give
        // 55125 + 7200 + 7200 = 69525 bytes.
        byte[] buffer = new byte[nSamples * 5 / 4 + 7200 + 7200];
        // Stereo data goes in interleaved; a mono clip passes the same array for both channel
        // arguments.
        int n = clip.channels == 2
            ? lame_encode_buffer_interleaved(gf, pcm, nSamples, buffer, buffer.Length)
            : lame_encode_buffer(gf, pcm, pcm, nSamples, buffer, buffer.Length);
        byte[] tail = new byte[7200];
        // Flush emits the frames LAME still holds, and these bytes follow the encoded ones.
        int nTail = lame_encode_flush(gf, tail, tail.Length);
        lame_close(gf);
        // A negative return from either call is an error code, so it is counted as zero bytes
        // rather than used as a length.
        byte[] mp3 = new byte[Math.Max(0, n) + Math.Max(0, nTail)];
        Array.Copy(buffer, mp3, Math.Max(0, n));
        Array.Copy(tail, 0, mp3, Math.Max(0, n), Math.Max(0, nTail));
        return mp3;
    }
}
