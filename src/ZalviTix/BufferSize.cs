/*
 * Provides byte buffers for a length-prefixed protocol and a string codec for its payloads.
 * BufferByte holds the live window [Offset, EndPos) of a byte array. RecvBuffer cuts complete
 * frames out of that window, compacting or doubling the array as needed, while SendBuffer appends
 * outgoing bytes and reports completion through a callback. StringStream turns text into a header,
 * an uncompressed length and a UTF-8 body that is gzip-compressed above 512 bytes, and reverses
 * it.
 */
using System;
using System.IO;

using Ionic.Zlib;

namespace ZalviTix
{
    public class BufferByte
    {
        /// <summary>
        /// Bytes before mOffset are consumed and bytes from mEndPos on are free; Size and
        /// ReservedSize measure the unread and free parts.
        /// </summary>
        protected byte[] mBuffer;
        protected int mOffset;
        protected int mEndPos;

        public BufferByte(byte[] buffer)
        {
            mBuffer = buffer;
        }

        public int EndPos
        {
            get { return mEndPos; }
            set { mEndPos = value; }
        }

        public int Offset
        {
            get { return mOffset; }
            set { mOffset = value; }
        }

        public int Size
        {
            get { return mEndPos - mOffset; }
        }

        public int ReservedSize
        {
            get { return mBuffer.Length - mEndPos; }
        }

        public byte[] Buffer
        {
            get { return mBuffer; }
        }

        public void Initial()
        {
            mOffset = 0;
            mEndPos = 0;
        }
    }

    public class RecvBuffer : BufferByte
    {
        /// <summary>
        /// 4194304 bytes is 4 MiB, the cap on a frame including its 4-byte length prefix.
        /// </summary>
        private const int MaxPackageSize = 4194304;

        public RecvBuffer(int size): base(new byte[size])
        {
        }

        public MemoryStream GetPacket()
        {
            if (mOffset == mEndPos)
            {
                mOffset = 0;
                mEndPos = 0;
                return null;
            }

            // At most four unread bytes cannot hold a length plus a payload byte, so unread data
            // moves to the front and null is returned until more bytes arrive.
            if (mOffset + sizeof(int) >= mEndPos)
            {
                AdjustBuffer();
                return null;
            }

            // The prefix is read with BitConverter, in this machine's byte order, and counts only
            // payload bytes.
            int packLen = BitConverter.ToInt32(mBuffer, mOffset);
            int accLen = packLen + sizeof(int);
            if (packLen <= 0 || accLen > MaxPackageSize)
            {
                mOffset = 0;
                throw new Exception("Packet length error: " + packLen);
            }

            // A frame larger than the whole array forces growth by doubling: a 1024-byte buffer
            // with a 3000-byte frame grows to 2048 and then 4096, with unread bytes copied to
            // index 0.
            if (accLen > mBuffer.Length)
            {
                int buffSize = mBuffer.Length * 2;
                while (buffSize < accLen)
                {
                    buffSize *= 2;
                }
                byte[] newBuffer = new byte[buffSize];
                System.Buffer.BlockCopy(mBuffer, mOffset, newBuffer, 0, mEndPos - mOffset);
                mEndPos -= mOffset;
                mOffset = 0;
                mBuffer = newBuffer;
            }

            if (mOffset + packLen + sizeof(int) > mEndPos)
            {
                AdjustBuffer();
                return null;
            }

            int packOffset = mOffset + sizeof(int);
            mOffset = packOffset + packLen;
            // The stream wraps mBuffer without copying, so its bytes stay valid only until the
            // buffer is next compacted, grown or refilled.
            return new MemoryStream(mBuffer, packOffset, packLen);
        }

        private void AdjustBuffer()
        {
            // With mOffset at 0 there is nothing to shift; otherwise the unread tail moves to the
            // front so ReservedSize regains the consumed space.
            if (mOffset > 0)
            {
                if (mEndPos > mOffset)
                {
                    System.Buffer.BlockCopy(mBuffer, mOffset, mBuffer, 0, mEndPos - mOffset);
                    mEndPos -= mOffset;
                }
                else
                {
                    mEndPos = 0;
                }
                mOffset = 0;
            }
        }
    }

    public class SendBuffer : BufferByte
    {
        public object mStatus;

        public OnSendCallBack OnSendComplete;

        public SendBuffer(int size) : base(new byte[size])
        {
        }

        public void Write(byte[] buffer)
        {
            // Growth here is exact, to the bytes held plus the new bytes, rather than doubling.
            if (mEndPos + buffer.Length > mBuffer.Length)
            {
                byte[] newBuffer = new byte[mEndPos + buffer.Length];
                System.Buffer.BlockCopy(mBuffer, 0, newBuffer, 0, mEndPos);
                mBuffer = newBuffer;
            }
            System.Buffer.BlockCopy(buffer, 0, mBuffer, mEndPos, buffer.Length);
            mEndPos += buffer.Length;
        }

        /// <summary>
        /// Passes the mStatus object set by the sender back together with the state value.
        /// </summary>
        public void Completed(int state)
        {
            if (OnSendComplete != null)
            {
                OnSendComplete(mStatus, state);
            }
        }
    }

    public class StringStream
    {
        private static readonly int ZIP_MIN = 512;
        private static readonly int HEAD_MAGIC = 0xA0C;
        private static readonly int HEAD_ZIPED = 0x10000;

        public static MemoryStream StringToStream(string text)
        {
            return new MemoryStream(StringToBytes(text));
        }

        public static byte[] StringToBytes(string text)
        {
            int headw = HEAD_MAGIC;
            byte[] buff = System.Text.Encoding.UTF8.GetBytes(text);
            int buffsize = buff.Length;

            // ZIP

            if (buffsize > StringStream.ZIP_MIN)
            {
                // Only texts over 512 UTF-8 bytes are gzipped and flagged with HEAD_ZIPED; e.g.
                // 600 bytes gives header 0xA0C | 0x10000 = 0x10A0C.
                MemoryStream ms = new MemoryStream();
                using (Stream gzip = new GZipStream(ms, CompressionMode.Compress))
                {
                    gzip.Write(buff, 0, buff.Length);
                }
                headw |= HEAD_ZIPED;
                buff = ms.ToArray();
            }

            byte[] databuff = BitConverter.GetBytes(headw);
            // The size field always holds the uncompressed UTF-8 length, which the decoder uses to
            // bound its read.
            byte[] sizebuff = BitConverter.GetBytes(buffsize);
            byte[] entirebuff = new byte[databuff.Length + sizebuff.Length + buff.Length];
            System.Buffer.BlockCopy(databuff, 0, entirebuff, 0, databuff.Length);
            System.Buffer.BlockCopy(sizebuff, 0, entirebuff, databuff.Length, sizebuff.Length);
            System.Buffer.BlockCopy(buff, 0, entirebuff, databuff.Length + sizebuff.Length, buff.Length);

            return entirebuff;
        }

        public static string StreamToString(MemoryStream stream)
        {
            stream.Position = 0;
            byte[] entirebuff = stream.ToArray();
            int headw = BitConverter.ToInt32(entirebuff, 0);
            // The check masks, so any header containing all HEAD_MAGIC bits passes, including the
            // compressed-flag variant.
            if ((headw & HEAD_MAGIC) != HEAD_MAGIC)
            {
                throw new Exception(string.Format("Bad stream format {0:x2}", headw));
            }
            int buffsize = BitConverter.ToInt32(entirebuff, 4);
            if (buffsize < 0)
            {
                throw new Exception(string.Format("Bad stream size {0}", buffsize));
            }
            byte[] buff;

            if ((headw & HEAD_ZIPED) == HEAD_ZIPED)
            {
                MemoryStream ms = new MemoryStream(entirebuff, 8, entirebuff.Length - 8);
                MemoryStream output = new MemoryStream();
                using (Stream gzip = new GZipStream(ms, CompressionMode.Decompress))
                {
                    byte[] chunk = new byte[4096];
                    int remaining = buffsize;
                    int read;
                    // Reads in 4096-byte chunks until buffsize bytes arrive or gzip runs out, so a
                    // short stream yields shorter text rather than an error.
                    while (remaining > 0 && (read = gzip.Read(chunk, 0, Math.Min(chunk.Length, remaining))) > 0)
                    {
                        output.Write(chunk, 0, read);
                        remaining -= read;
                    }
                }
                buff = output.ToArray();
            }
            else
            {
                // Uncompressed bodies must fit in the bytes after the 8-byte header; any bytes
                // beyond buffsize are ignored.
                if (buffsize > entirebuff.Length - 8)
                {
                    throw new Exception(string.Format("Bad stream size {0}", buffsize));
                }
                buff = new byte[buffsize];
                System.Buffer.BlockCopy(entirebuff, 8, buff, 0, buffsize);
            }

            return System.Text.Encoding.UTF8.GetString(buff);
        }
    }
}
