using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

/// <summary>
/// Returns the program's text resources by numeric id, all read from one embedded stream. Each
/// decoded string is cached, so the stream is read at most once per id while the cache holds it.
/// </summary>
internal static class StringResources
{
    /// <summary>
    /// Capacity 202 matches the count at which the reader is released below.
    /// </summary>
    private static readonly Dictionary<int, string> cache = new Dictionary<int, string>(202);
    private static BinaryReader reader;
    private static byte[] sharedKey;
    private static short keyLength;
    private static int state;
    private static byte[] publicKeyToken;

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static string GetString(int id)
    {
        string str;
        // One lock guards the cache, the shared reader and its stream position, because every
        // lookup seeks before it reads.
        lock (cache)
        {
            if (cache.TryGetValue(id, out str))
            {
                return str;
            }
            // The reader and key material are set up on the first uncached lookup, and again after
            // they have been released.
            if (reader == null)
            {
                Assembly executingAssembly = Assembly.GetExecutingAssembly();
                Assembly callingAssembly = Assembly.GetCallingAssembly();
                state = 1610370;
                Stream manifestResourceStream = executingAssembly.GetManifestResourceStream("\u2005\u2008\u2002\u2001\u2008\u2001\u2008\u2003\u2007\u2004\u200a");
                if (manifestResourceStream == null) return id.ToString();
                int index = 1;
                StackTrace trace = new StackTrace(index, false);
                state ^= 6470 | index;
                index--;
                StackFrame frame = trace.GetFrame(index);
                MethodBase method = (frame == null) ? null : frame.GetMethod();
                state ^= index + 128;
                Type declaringType = (method == null) ? null : method.DeclaringType;
                if (frame == null)
                {
                    state ^= 219315;
                }
                bool flag = declaringType == typeof(RuntimeMethodHandle);
                state ^= 160;
                if (!flag)
                {
                    flag = declaringType == null;
                    if (flag)
                    {
                        state ^= 219283;
                    }
                }
                if (flag == (trace != null))
                {
                    state ^= 32;
                }
                state ^= 6502 | (index + 1);
                reader = new BinaryReader(manifestResourceStream);
                // A nonzero header length means one key is shared by all entries. Zero means each
                // entry carries its own key, whose length is either fixed or, when it is -1,
                // stored with the entry.
                short keySize = (short) (reader.ReadInt16() ^ -13248);
                if (keySize == 0)
                {
                    keyLength = (short) (reader.ReadInt16() ^ 1159);
                }
                else
                {
                    sharedKey = reader.ReadBytes(keySize);
                }
                // The token comes from this assembly, not the caller. GetName can throw, in which
                // case the display name is parsed instead.
                callingAssembly = executingAssembly;
                AssemblyName name = null;
                try
                {
                    name = callingAssembly.GetName();
                }
                catch
                {
                    name = new AssemblyName(callingAssembly.FullName);
                }
                publicKeyToken = name.GetPublicKeyToken();
                // An empty token counts as no token, which changes whether the token mixing below
                // runs.
                if ((publicKeyToken != null) && (publicKeyToken.Length == 0))
                {
                    publicKeyToken = null;
                }
                state = (state & 268435314) ^ 6788;
            }
            // Ids are not offsets themselves; an XOR turns an id into the entry's byte offset.
            int position = id ^ 262606621;
            reader.BaseStream.Position = position;
            byte[] key = sharedKey;
            if (key == null)
            {
                short blockLength;
                if (keyLength == -1)
                {
                    blockLength = (short) ((reader.ReadInt16() ^ -23451) ^ position);
                }
                else
                {
                    blockLength = keyLength;
                }
                if (blockLength == 0)
                {
                    key = null;
                }
                else
                {
                    key = reader.ReadBytes(blockLength);
                }
            }
            // The length word packs two flags into its top bits. Bit 31 marks one byte per
            // character, bit 30 marks a compressed payload, and the low 30 bits hold the byte
            // count.
            int size = (reader.ReadInt32() ^ position) ^ 330401015;
            bool isAscii = (size & int.MinValue) != 0;
            bool isCompressed = (size & 1073741824) != 0;
            size &= 1073741823;
            byte[] input = XorDecryptor.Decrypt(key, reader.ReadBytes(size));
            if ((publicKeyToken != null) != (state != 1607814))
            {
                for (int i = 0; i < size; i++)
                {
                    // The token's 8 bytes repeat across the data, each rotated left by 3 bits;
                    // data byte 9, for example, uses token byte 1.
                    byte tokenByte = publicKeyToken[i & 7];
                    tokenByte = (byte) ((tokenByte << 3) | (tokenByte >> 5));
                    input[i] = (byte) (input[i] ^ tokenByte);
                }
            }
            int check = state - 12;
            byte[] output = input;
            int length = size;
            if (isCompressed)
            {
                // A compressed payload starts with its 4-byte decoded length, stored in byte order
                // 1, 0, 3, 2 from most to least significant. Decoding starts after these bytes.
                length = input[2] | (input[0] << 16) | (input[3] << 8) | (input[1] << 24);
                output = new byte[length];
                Decompress(input, 4, output);
            }
            if (isAscii && (check == 1607802))
            {
                // Single-byte entries widen each byte to one char. All other entries are decoded
                // as UTF-16 little-endian.
                char[] chArray = new char[length];
                for (int j = 0; j < length; j++)
                {
                    chArray[j] = (char) output[j];
                }
                str = new string(chArray);
            }
            else
            {
                str = Encoding.Unicode.GetString(output, 0, output.Length);
            }
            check += (127 + (check & 3)) << 5;
            if (check != 1611930)
            {
                str = (((id + size) ^ 936568) ^ (check & 1293)).ToString("X");
            }
            // Interning lets equal text from different ids, and equal literals, share one
            // instance.
            str = string.Intern(str);
            cache.Add(id, str);
            // Once 202 ids are cached, the stream is closed and the keys are dropped. A later
            // uncached id reopens the stream through the setup above.
            if (cache.Count == 202)
            {
                reader.Close();
                reader = null;
                publicKeyToken = null;
                sharedKey = null;
            }
        }
        return str;
    }

    /// <summary>
    /// Each flag byte governs the next eight items. An item is either a literal byte or a 2-byte
    /// copy of 3 to 66 bytes from up to 1023 bytes back. Returns -1 when a copy would start before
    /// the output.
    /// </summary>
    private static int Decompress(byte[] input, int index, byte[] output)
    {
        int outPos = 0;
        int flags = 0;
        int mask = 128;
        int length = output.Length;
        while (outPos < length)
        {
            // Because mask starts at 128, the first shift reaches 256 and loads a flag byte before
            // any item. Flags are consumed lowest bit first.
            if ((mask <<= 1) == 256)
            {
                mask = 1;
                flags = input[index++];
            }
            if ((flags & mask) != 0)
            {
                int count = (input[index] >> 2) + 3;
                int distance = ((input[index] << 8) | input[index + 1]) & 1023;
                index += 2;
                int source = outPos - distance;
                if (source < 0)
                {
                    return -1;
                }
                // Copying byte by byte lets an overlapping copy repeat recent output; distance 1
                // with count 5 writes one byte five times.
                while (((count = count - 1) >= 0) && (outPos < length))
                {
                    output[outPos++] = output[source++];
                }
            }
            else
            {
                output[outPos++] = input[index++];
            }
        }
        return 0;
    }
}
