// Stand-in for the game's server (not rebuilt): its side of the game's OpenPGP layer. Deals leave
// encrypted to the game's public key (keys/publicGame.asc); results arrive encrypted to the
// server's key (keys/privateServer.asc, no passphrase).
using System;
using System.IO;
using System.Linq;
using System.Text;
using Org.BouncyCastle.Bcpg;
using Org.BouncyCastle.Bcpg.OpenPgp;
using Org.BouncyCastle.Security;

namespace ZentaRa.Server
{
    public partial class GameServer
    {
        PgpPublicKey gameKey;
        PgpSecretKeyRingBundle serverKeys;

        static Stream armored(string text) { return PgpUtilities.GetDecoderStream(new MemoryStream(Encoding.UTF8.GetBytes(text))); }

        void loadKeys(string folder)
        {
            serverKeys = new PgpSecretKeyRingBundle(armored(File.ReadAllText(Path.Combine(folder, "privateServer.asc"))));
            gameKey = new PgpPublicKeyRingBundle(armored(File.ReadAllText(Path.Combine(folder, "publicGame.asc"))))
                .GetKeyRings().SelectMany(ring => ring.GetPublicKeys()).Last(key => key.IsEncryptionKey);
        }

        string encrypt(string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            MemoryStream output = new MemoryStream();
            using (ArmoredOutputStream armor = new ArmoredOutputStream(output))
            {
                PgpEncryptedDataGenerator generator = new PgpEncryptedDataGenerator(SymmetricKeyAlgorithmTag.Aes256, true, new SecureRandom());
                generator.AddMethod(gameKey);
                using (Stream encrypted = generator.Open(armor, new byte[1 << 12]))
                using (Stream literal = new PgpLiteralDataGenerator().Open(encrypted, PgpLiteralData.Binary, "deal", bytes.Length, DateTime.UtcNow))
                    literal.Write(bytes, 0, bytes.Length);
            }
            return Encoding.ASCII.GetString(output.ToArray());
        }

        string decrypt(string message)
        {
            PgpObjectFactory factory = new PgpObjectFactory(armored(message));
            PgpObject list = factory.NextPgpObject();
            if (!(list is PgpEncryptedDataList))
                list = factory.NextPgpObject();
            foreach (PgpPublicKeyEncryptedData data in ((PgpEncryptedDataList)list).GetEncryptedDataObjects().OfType<PgpPublicKeyEncryptedData>())
            {
                PgpSecretKey key = serverKeys.GetSecretKey(data.KeyId);
                if (key == null) continue;
                PgpObjectFactory plain = new PgpObjectFactory(data.GetDataStream(key.ExtractPrivateKey(null)));
                PgpObject packet = plain.NextPgpObject();
                if (packet is PgpCompressedData compressed)
                    packet = new PgpObjectFactory(compressed.GetDataStream()).NextPgpObject();
                using (StreamReader reader = new StreamReader(((PgpLiteralData)packet).GetInputStream(), Encoding.UTF8))
                    return reader.ReadToEnd();
            }
            throw new PgpException("message not encrypted to the server's key");
        }
    }
}
