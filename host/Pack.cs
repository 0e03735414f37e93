// Makes a pack (.sytatra) from a folder, as the asset-bundle build would: a zip of its files,
// XOR-ed with the first scene's key tag so that the game's own Decryption reads it.
using System.IO;
using System.IO.Compression;

namespace Host
{
    public static class Pack
    {
        public static void Make(string dir, string output)
        {
            File.WriteAllBytes(output, Encode(Zip(dir)));
        }

        public static byte[] Zip(string dir)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create))
                {
                    foreach (string file in Directory.GetFiles(dir))
                    {
                        zip.CreateEntryFromFile(file, Path.GetFileName(file));
                    }
                }
                return ms.ToArray();
            }
        }

        public static byte[] Encode(byte[] data)
        {
            string key = Scenes.KeyTag;
            byte[] result = new byte[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                result[i] = (byte)(data[i] ^ (byte)key[i % key.Length]);
            }
            return result;
        }
    }
}
