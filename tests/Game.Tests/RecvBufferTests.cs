/*
 * Writes frames of a 4-byte length (in BitConverter's byte order) and a UTF-8 payload into a
 * RecvBuffer's array, as a socket receive would, and checks what GetPacket returns for whole,
 * split, oversized and zero-length frames.
 */
using System;
using System.IO;
using System.Text;

using Xunit;

using ZalviTix;

public class RecvBufferTests
{
    private static byte[] Frame(string text)
    {
        byte[] payload = Encoding.UTF8.GetBytes(text);
        byte[] frame = new byte[payload.Length + 4];
        BitConverter.GetBytes(payload.Length).CopyTo(frame, 0);
        payload.CopyTo(frame, 4);
        return frame;
    }

    private static void Receive(RecvBuffer buffer, byte[] data, int offset, int count)
    {
        Buffer.BlockCopy(data, offset, buffer.Buffer, buffer.EndPos, count);
        buffer.EndPos += count;
    }

    [Fact]
    public void OneAndAHalfFramesGiveOnePacketThenTheSecondWhenTheRestArrives()
    {
        byte[] first = Frame("{\"Command\":\"A\"}");
        byte[] second = Frame("{\"Command\":\"Second\"}");
        byte[] stream = new byte[first.Length + second.Length];
        first.CopyTo(stream, 0);
        second.CopyTo(stream, first.Length);
        // The frames are 19 and 24 bytes (payloads of 15 and 20), so half is 19 + 12 = 31: all of
        // the first frame and 12 bytes of the second.
        int half = first.Length + second.Length / 2;

        RecvBuffer buffer = new RecvBuffer(64);
        Receive(buffer, stream, 0, half);

        MemoryStream packet = buffer.GetPacket();
        Assert.Equal("{\"Command\":\"A\"}", Encoding.UTF8.GetString(packet.ToArray()));
        Assert.Null(buffer.GetPacket());

        Receive(buffer, stream, half, stream.Length - half);
        packet = buffer.GetPacket();
        Assert.Equal("{\"Command\":\"Second\"}", Encoding.UTF8.GetString(packet.ToArray()));
        Assert.Null(buffer.GetPacket());
    }

    [Fact]
    public void AFrameLargerThanTheBufferGrowsItAndAZeroLengthIsRejected()
    {
        byte[] big = Frame(new string('x', 100));
        RecvBuffer buffer = new RecvBuffer(16);
        Receive(buffer, big, 0, 16);
        Assert.Null(buffer.GetPacket());
        // Copying 88 bytes at offset 16 needs an array of at least 104 bytes, so this step passes
        // only if the GetPacket above grew Buffer from the header's length of 100.
        Receive(buffer, big, 16, big.Length - 16);
        Assert.Equal(100, buffer.GetPacket().Length);

        Receive(buffer, new byte[8], 0, 8);
        Assert.Throws<Exception>(() => buffer.GetPacket());
    }
}
