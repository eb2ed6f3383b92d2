// Stand-in for BlowFishCS.BlowFish (BlowFish.cs, public-domain Blowfish for C#): the cipher is BouncyCastle's BlowfishEngine.
using System.Text;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Utilities.Encoders;

namespace BlowFishCS
{
	// Text is UTF-8, zero-padded to whole 8-byte blocks; cipher text is lower-case hex.
	public class BlowFish
	{
		private KeyParameter m_pKey;

		public BlowFish(string hexKey)
		{
			m_pKey = new KeyParameter(Hex.Decode(hexKey));
		}

		public string Encrypt_ECB(string pt)
		{
			byte[] aText = Encoding.UTF8.GetBytes(pt);
			byte[] aBlocks = new byte[(aText.Length + 7) / 8 * 8];
			aText.CopyTo(aBlocks, 0);
			return Hex.ToHexString(Crypt_ECB(aBlocks, true));
		}

		public string Decrypt_ECB(string ct)
		{
			return Encoding.UTF8.GetString(Crypt_ECB(Hex.Decode(ct), false)).Replace("\0", "");
		}

		private byte[] Crypt_ECB(byte[] aBlocks, bool bEncrypt)
		{
			IBlockCipher pEngine = new BlowfishEngine();
			pEngine.Init(bEncrypt, m_pKey);
			byte[] aOut = new byte[aBlocks.Length];
			for (int i = 0; i < aBlocks.Length; i += 8)
			{
				pEngine.ProcessBlock(aBlocks, i, aOut, i);
			}
			return aOut;
		}
	}
}
