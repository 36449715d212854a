/*
 * Plays the audio of one stream for the frame index it is given. Decode starts a BackgroundWorker,
 * which maps the global index to a recording and a local frame. It then asks the
 * FrameContentsProvider for that frame's audio and enqueues each packet. A dedicated background
 * thread polls the shared queue, which is guarded by a lock on the instance. It hands each packet
 * to an AudioPlayer and rebuilds the player whenever the codec changes. PlayAudio switches or
 * silences the stream, and Dispose stops the thread before releasing the player.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Telviren.SDK.Audio;
using Telviren.SDK.Data;
using Telviren.SDK.Data.Entities;
using Telviren.SDK.Decoding;
using Telviren.SDK.Decoding.Codecs;
using Telviren.SDK.Decoding.Interfaces;
using Telviren.SDK.Decoding.Interfaces.Media;
using Telviren.Interfaces;
using System.Threading;

namespace MovieMaker
{
    public class AudioDecoder
    {

        private const string DECODERNAME = "AUDIO_DECODER::";


        private readonly Thread _thread;
        /// <summary>
        /// Hands packets from the BackgroundWorker to the polling thread; every access to it takes
        /// lock(this).
        /// </summary>
        private readonly Queue<IEncodedAudio> _queue;
        private IStreamInfo _info;
        private FrameContentsProvider _provider;
        private List<Recording> _recordings;
        private AudioPlayer _audioplayer;
        private Telviren.SDK.Interfaces.Audio.ITelvirenWaveProvider _waveProvider;
        private bool _playAudio = true;
        private int _index;
        private bool _active;
        private int _bufferLength = 1;
        private BackgroundWorker _worker;

        /// <summary>
        /// The polling thread starts at once and idles until Decode has queued packets. AudioCodec
        /// starts as Empty, so the first packet whose codec differs from it builds a player.
        /// </summary>
        public AudioDecoder(IStreamInfo info, List<Recording> recordings, FrameContentsProvider provider)
        {
            this._info = info;
            this._recordings = recordings;
            this._provider = provider;
            this._active = true;
            this.AudioCodec = Telviren.SDK.Decoding.Codecs.AudioCodec.Empty;
            this._queue = new Queue<IEncodedAudio>();
            this._worker = new BackgroundWorker();
            this._worker.DoWork += _worker_DoWork;
            this._worker.RunWorkerCompleted += _worker_RunWorkerCompleted;
            this._worker.WorkerSupportsCancellation = true;
            this._thread = new Thread(this.Worker);
            this._thread.Name = DECODERNAME + this.Id;
            this._thread.IsBackground = true;
            this._thread.Start();
        }

        public int Id
        {
            get;
            private set;
        }

        public int BufferLength
        {
            get
            {
                return this._bufferLength;
            }
            set
            {
                // Negative values are ignored and the previous length is kept. A new value reaches
                // only G711 players built after it is set, as both their minimum and maximum
                // buffered duration.
                if(value >= 0)
                {
                    this._bufferLength = value;
                }
            }
        }

        public Telviren.SDK.Decoding.Interfaces.Media.IAudioCodec AudioCodec
        {
            get;
            private set;
        }

        /// <summary>
        /// Wakes every 20 ms and takes at most one packet under the lock. It handles that packet
        /// outside the lock, so enqueuing is not blocked while audio is buffered. The loop ends
        /// once Dispose clears _active.
        /// </summary>
        private void Worker()
        {
            IEncodedAudio encodedAudio = null;
            while (this._active)
            {
                Thread.Sleep(20);
                lock (this)
                {
                    encodedAudio = null;
                    if (this._queue.Count > 0)
                    {
                        encodedAudio = this._queue.Dequeue();
                    }
                }
                if (encodedAudio != null)
                {
                    // On a codec change the old player is disposed before the new one is made, so
                    // only one player is in use at a time.
                    if (!this.AudioCodec.Equals(encodedAudio.Codec))
                    {
                        if (this._audioplayer != null)
                        {
                            this._audioplayer.Dispose();
                        }
                        this.AudioCodec = encodedAudio.Codec;

                        // For G711 the player makes its own mu-law provider.
                        if (this.AudioCodec.Codec == AudioCodecType.G711)
                        {
                            this._audioplayer = new AudioPlayer(
                                NAudio.Wave.WaveFormat.CreateMuLawFormat((int)this.AudioCodec.SampleRate, (int)this.AudioCodec.Channels),
                                true);
                            this._audioplayer.BufferedDurationMax = this._bufferLength;
                            this._audioplayer.BufferedDurationMin = this._bufferLength;
                        }
                        else
                        {
                            this._waveProvider = TelvirenWaveProviderFactory.Provider(encodedAudio);
                            this._audioplayer = new AudioPlayer(this._waveProvider, true);
                        }
                    }
                    // Packets with null or empty data are skipped. Exceptions from buffering or
                    // playing are caught here, so the polling loop keeps running.
                    if (this._audioplayer != null && encodedAudio.Data != null && encodedAudio.Data.Length > 0)
                    {
                        try
                        {
                            this._audioplayer.AddToBuffer(encodedAudio.Data);
                            this._audioplayer.Play();
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The index is stored even when nothing is started. If the worker is still busy, no
        /// packets are queued for this index.
        /// </summary>
        public void Decode(int index)
        {
            this._index = index;
            if (this._playAudio && this._active && this._info.Frames[this._index] > 0 && !this._worker.IsBusy)
            {
                this._worker.RunWorkerAsync();
            }
        }

        void _worker_DoWork(object sender, DoWorkEventArgs e)
        {
            this.GrabNewAudioFrame();
        }

        void _worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        private void GrabNewAudioFrame()
        {
            // Only the audio of the selected stream name is requested for the frame at the current
            // index.
            // The index runs over all open recordings, one after the other.
            int recording = 0, local = this._index;
            // Example: with recordings of 100 and 50 frames, index 130 gives recording 1 and local
            // frame 30. The loop never moves past the last recording, so any remaining offset
            // stays with it.
            while (recording < this._recordings.Count - 1 && local >= this._recordings[recording].Frames.Count)
            {
                local -= this._recordings[recording++].Frames.Count;
            }
            var contents = this._provider.GetFrameContents(this._recordings[recording].Frames[local], new List<string>() { this._info.Name }).Audio;
            foreach (var ea in contents)
            {
                lock (this)
                {
                    this._queue.Enqueue(ea);
                }
            }
        }

        /// <summary>
        /// Clears _active under the queue lock so the polling thread exits after its current pass.
        /// It then waits up to 500 ms for that thread before disposing the player.
        /// </summary>
        public void Dispose()
        {
            lock (this)
            {
                this._active = false;
            }
            if (this._worker.IsBusy)
            {
                this._worker.CancelAsync();
            }
            if (this._thread.IsAlive)
            {
                this._thread.Join(500);
            }
            if (this._audioplayer != null)
            {
                this._audioplayer.Dispose();
            }
        }


        /// <summary>
        /// A null stream turns playback off, so Decode stops starting the worker. Otherwise, later
        /// frames read their audio from the new stream.
        /// </summary>
        public void PlayAudio(IStreamInfo audioStream)
        {
            this._playAudio = false;
            if (audioStream != null)
            {
                this._info = audioStream;
                this._playAudio = true;
            }
        }
    }
}
