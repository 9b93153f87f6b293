/*
 * Wraps a wave stream so that playback never ends: Read keeps refilling the caller's buffer and
 * rewinds the source to zero whenever it runs short or reaches its end.
 */
using NAudio.Wave;

namespace Talbevik_Editor
{
    class LoopStream : NAudio.Wave.WaveStream
    {
        private readonly WaveStream sourceStream;
        public LoopStream(NAudio.Wave.WaveStream source) {
            this.sourceStream = source;
        }

        public override NAudio.Wave.WaveFormat WaveFormat {
            get
            {
                return this.sourceStream.WaveFormat;
            }
        }
        public override long Length
        {
            get
            {
                // A fixed, very large length, so code that checks Length sees no end.
                return long.MaxValue / 32;
            }
        }

        public override long Position
        {
            get
            {
                return this.sourceStream.Position;
            }
            set
            {
                this.sourceStream.Position = value;
            }
        }

        public override bool HasData(int count)
        {
            return true;
        }
        public override int Read(byte[] buffer, int offset, int count)
        {
            int totalBytesRead = 0;
            // Loops until the full count is filled, restarting the source from position 0 so the
            // sound repeats seamlessly.
            while (totalBytesRead < count) {
                int remaining = count - totalBytesRead;
                int bytesRead = this.sourceStream.Read(buffer, offset + totalBytesRead, remaining);
                if(bytesRead < remaining) {
                    this.sourceStream.Position = 0;
                }
                if(this.sourceStream.Position >= this.sourceStream.Length) {
                    this.sourceStream.Position = 0;
                }
                totalBytesRead += bytesRead;
            }
            return totalBytesRead;
        }
        protected override void Dispose(bool disposing)
        {
            // LoopStream owns the source, which is disposed along with it.
            this.sourceStream.Dispose();
            base.Dispose(disposing);
        }
    }
}
