using System;
using System.IO;
using System.Text;
using Org.BouncyCastle.Bcpg;
using Org.BouncyCastle.Bcpg.OpenPgp;
using Org.BouncyCastle.Security;

namespace ZentaRa.Client
{
    /// <summary>
    /// OpenPGP layer of the game. Deals arrive encrypted to the game's key and are read with
    /// DecryptPgpData; results leave encrypted to the server's key in a file under the output
    /// path. The keys are armoured text without passphrase, handed over by setPaths.
    /// </summary>
    public class Crypto
    {
        private const string BEGIN_PGP_MESSAGE = "-----BEGIN PGP MESSAGE-----";
        private const string END_PGP_MESSAGE = "-----END PGP MESSAGE-----";

        private static Crypto instance;

        private PgpSecretKeyRingBundle privateKeys;
        private PgpPublicKey serverPublicKey;
        private string outputPath;

        public static Crypto getInstance()
        {
            if (instance == null)
            {
                instance = new Crypto();
            }
            return instance;
        }

        /// <summary>
        /// Sets the keys and the folder where encrypted files are written.
        /// </summary>
        /// <param name="privateKey">Armoured private key of the game</param>
        /// <param name="serverPublicKey">Armoured public key of the server</param>
        /// <param name="outputDir">Folder for the encrypted files, without the last separator</param>
        public void setPaths(string privateKey, string serverPublicKey, string outputDir)
        {
            this.privateKeys = new PgpSecretKeyRingBundle(PgpUtilities.GetDecoderStream(new MemoryStream(Encoding.UTF8.GetBytes(privateKey))));
            PgpPublicKeyRingBundle publicKeys = new PgpPublicKeyRingBundle(PgpUtilities.GetDecoderStream(new MemoryStream(Encoding.UTF8.GetBytes(serverPublicKey))));
            // The last key able to encrypt is taken: the encryption subkey comes after the
            // primary key in the ring.
            foreach (PgpPublicKeyRing ring in publicKeys.GetKeyRings())
            {
                foreach (PgpPublicKey key in ring.GetPublicKeys())
                {
                    if (key.IsEncryptionKey)
                    {
                        this.serverPublicKey = key;
                    }
                }
            }
            // Callers append the file name straight after it, so it ends with the separator.
            this.outputPath = outputDir + "/";
        }

        public string getOutputPath()
        {
            return this.outputPath;
        }

        /// <summary>
        /// Encrypts the text to the server's key and writes it, armoured, to
        /// getOutputPath() + fileName.
        /// </summary>
        public void EncryptPgpData(string data, string fileName)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(data);
            using (Stream file = File.Create(this.outputPath + fileName))
            using (ArmoredOutputStream armored = new ArmoredOutputStream(file))
            {
                PgpEncryptedDataGenerator encryptor = new PgpEncryptedDataGenerator(SymmetricKeyAlgorithmTag.Aes256, true, new SecureRandom());
                encryptor.AddMethod(this.serverPublicKey);
                using (Stream encrypted = encryptor.Open(armored, new byte[1 << 16]))
                {
                    PgpLiteralDataGenerator literal = new PgpLiteralDataGenerator();
                    using (Stream plain = literal.Open(encrypted, PgpLiteralData.Binary, fileName, bytes.Length, DateTime.UtcNow))
                    {
                        plain.Write(bytes, 0, bytes.Length);
                    }
                }
            }
        }

        /// <summary>
        /// Decrypts an armoured message sent to the game's key. Text that is not a PGP message
        /// (a deal asked for unencrypted) comes back unchanged.
        /// </summary>
        public string DecryptPgpData(string text)
        {
            if (!isPGPMessage(text))
            {
                return text;
            }
            PgpObjectFactory factory = new PgpObjectFactory(PgpUtilities.GetDecoderStream(new MemoryStream(Encoding.UTF8.GetBytes(cutPGPString(text)))));
            PgpObject message = factory.NextPgpObject();
            // A marker packet may come before the list of encrypted data.
            if (!(message is PgpEncryptedDataList))
            {
                message = factory.NextPgpObject();
            }
            foreach (PgpEncryptedData data in ((PgpEncryptedDataList)message).GetEncryptedDataObjects())
            {
                PgpPublicKeyEncryptedData encrypted = data as PgpPublicKeyEncryptedData;
                PgpSecretKey secretKey = encrypted == null ? null : this.privateKeys.GetSecretKey(encrypted.KeyId);
                if (secretKey == null)
                {
                    continue;
                }
                PgpObjectFactory plainFactory = new PgpObjectFactory(encrypted.GetDataStream(secretKey.ExtractPrivateKey(null)));
                PgpObject plain = plainFactory.NextPgpObject();
                // The literal text may come compressed.
                if (plain is PgpCompressedData)
                {
                    plain = new PgpObjectFactory(((PgpCompressedData)plain).GetDataStream()).NextPgpObject();
                }
                using (StreamReader reader = new StreamReader(((PgpLiteralData)plain).GetInputStream(), Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
            throw new PgpException("The message is not encrypted to the game's key");
        }

        public bool isPGPMessage(string text)
        {
            return text.Contains(BEGIN_PGP_MESSAGE) && text.Contains(END_PGP_MESSAGE);
        }

        /// <summary>
        /// Cuts the armoured PGP message, from its first to its last line, out of the text.
        /// </summary>
        public string cutPGPString(string text)
        {
            int begin = text.IndexOf(BEGIN_PGP_MESSAGE);
            int end = text.IndexOf(END_PGP_MESSAGE) + END_PGP_MESSAGE.Length;
            return text.Substring(begin, end - begin);
        }
    }
}
