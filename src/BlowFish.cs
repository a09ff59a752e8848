using System.Text;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;

namespace I2CCMD;

// Encrypts only: the program writes no decryption.
public class BlowFish {
    public static readonly BlowFish Instance = new BlowFish();
    static readonly byte[] key = Encoding.UTF8.GetBytes("I2CCMD.exception");

    // Blowfish in ECB mode with PKCS7 padding, as hex text.
    public string Encrypt_ECB(string text) {
        var cipher = new PaddedBufferedBlockCipher(new BlowfishEngine(), new Pkcs7Padding());
        cipher.Init(true, new KeyParameter(key));
        return Convert.ToHexString(cipher.DoFinal(Encoding.UTF8.GetBytes(text)));
    }
}
