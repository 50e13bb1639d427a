/*
 * Supplies the fixed key and IV that SecureFileBase uses for file and payload encryption. The
 * constructor fills key with 32 bytes, a 256-bit Rijndael key, and iv with 16 bytes, one cipher
 * block, parsing each byte from a looked-up string.
 */
using VALBERIO.Common;

sealed class DefaultFileCrypto : SecureFileBase
{

    public DefaultFileCrypto()
    {
        // Each entry goes through byte.Parse, so a looked-up string that is not a whole number
        // from 0 to 255 throws FormatException or OverflowException and no instance is created.
        // The length must stay 32, because AesCrypto rejects other key sizes and GetSebKey writes
        // into positions 4 to 8 and the third-last position.
        key = new byte[] {
byte.Parse(LocalizedText.Get(-650015155)),
byte.Parse(LocalizedText.Get(-650015166)),
byte.Parse(LocalizedText.Get(-650015112)),
byte.Parse(LocalizedText.Get(-650015119)),
byte.Parse(LocalizedText.Get(-650015129)),
byte.Parse(LocalizedText.Get(-650015076)),
byte.Parse(LocalizedText.Get(-650015086)),
byte.Parse(LocalizedText.Get(-650015096)),
byte.Parse(LocalizedText.Get(-650015042)),
byte.Parse(LocalizedText.Get(-650015052)),
byte.Parse(LocalizedText.Get(-650015062)),
byte.Parse(LocalizedText.Get(-650015072)),
byte.Parse(LocalizedText.Get(-650015018)),
byte.Parse(LocalizedText.Get(-650015028)),
byte.Parse(LocalizedText.Get(-650015035)),
byte.Parse(LocalizedText.Get(-650014982)),
byte.Parse(LocalizedText.Get(-650014992)),
byte.Parse(LocalizedText.Get(-650014999)),
byte.Parse(LocalizedText.Get(-650014434)),
byte.Parse(LocalizedText.Get(-650015062)),
byte.Parse(LocalizedText.Get(-650014441)),
byte.Parse(LocalizedText.Get(-650014451)),
byte.Parse(LocalizedText.Get(-650014461)),
byte.Parse(LocalizedText.Get(-650014992)),
byte.Parse(LocalizedText.Get(-650014408)),
byte.Parse(LocalizedText.Get(-650014418)),
byte.Parse(LocalizedText.Get(-650015072)),
byte.Parse(LocalizedText.Get(-650014428)),
byte.Parse(LocalizedText.Get(-650015028)),
byte.Parse(LocalizedText.Get(-650014374)),
byte.Parse(LocalizedText.Get(-650014381)),
byte.Parse(LocalizedText.Get(-650014391))};

        // Exactly 16 bytes, the Rijndael block size AesCrypto uses; any other length makes the IV
        // assignment there throw.
        iv = new byte[] {
byte.Parse(LocalizedText.Get(-650015018)),
byte.Parse(LocalizedText.Get(-650014338)),
byte.Parse(LocalizedText.Get(-650014348)),
byte.Parse(LocalizedText.Get(-650014355)),
byte.Parse(LocalizedText.Get(-650014366)),
byte.Parse(LocalizedText.Get(-650014312)),
byte.Parse(LocalizedText.Get(-650014418)),
byte.Parse(LocalizedText.Get(-650014418)),
byte.Parse(LocalizedText.Get(-650014319)),
byte.Parse(LocalizedText.Get(-650014329)),
byte.Parse(LocalizedText.Get(-650014428)),
byte.Parse(LocalizedText.Get(-650015042)),
byte.Parse(LocalizedText.Get(-650014276)),
byte.Parse(LocalizedText.Get(-650014286)),
byte.Parse(LocalizedText.Get(-650014296)),
byte.Parse(LocalizedText.Get(-650014242))};
    }
}
