/// <summary>
/// Decrypts a byte array in place and returns the same array. Each output byte is the input XORed
/// with key[1], with the previous encrypted byte plus 3, and with one byte of a linear congruential
/// generator seeded from key[0], key[2] and the data length.
/// </summary>
internal static class XorDecryptor
{
    public static byte[] Decrypt(byte[] key, byte[] data)
    {
        byte keyByte = key[1];
        int length = data.Length;
        byte previous = (byte) ((length + 11) ^ (keyByte + 7));
        uint seed = (key[0] | ((uint) key[2] << 8)) + ((uint) previous << 3);
        ushort random = 0;
        for (int i = 0; i < length; i++)
        {
            // One generator step gives two bytes, low byte first, so a new value is drawn only on
            // even indexes.
            if ((i & 1) == 0)
            {
                seed = seed * 214013u + 2531011u;
                random = (ushort) (seed >> 16);
            }
            byte low = (byte) random;
            random = (ushort) (random >> 8);
            byte current = data[i];
            data[i] = (byte) (current ^ keyByte ^ (previous + 3) ^ low);
            previous = current;
        }
        return data;
    }
}
