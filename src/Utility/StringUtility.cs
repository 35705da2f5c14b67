/*
 * Measures, cuts, pads, inserts and replaces strings by byte position rather than by character
 * position. It does this by writing the text through a StreamWriter into a MemoryStream using code
 * page 0, the platform default encoding, and copying byte ranges back out before decoding. The
 * byte helpers build on one another: ByteLength gives sizes, ByteSubString gives slices,
 * ByteModify is ByteRemove followed by ByteInsert, and the pad, left, right and Han helpers choose
 * between padding and ByteSubString. Further helpers turn hex text into characters and characters
 * into hex, append an XOR checksum, split a string into fixed-size lines, and strip style, script
 * and HTML markup with regular expressions.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace WelmeVex.Platform.Utility
{
    /// <summary>
    /// 문자열 바이트 수를 구하는 확장 함수 모음입니다.
    /// </summary>
    public static class StringUtility
    {
        /// <summary>
        /// String의 ByteLength를 반환.
        /// </summary>
        public static int ByteLength(this string pString)
        {
            // The byte count is the length of the MemoryStream after the whole string has been
            // encoded and flushed into it, so it depends on the default encoding of the running
            // platform.
            int iReturn = 0;

            MemoryStream tipStream = new MemoryStream();
            Encoding tpEncoding = Encoding.GetEncoding(0);

            StreamWriter tpStream = new StreamWriter(tipStream, tpEncoding);
            tpStream.Write(pString);
            tpStream.Flush();

            iReturn = (int)tipStream.Length;

            tpStream.Dispose();
            tipStream.Dispose();

            return iReturn;
        }

        /// <summary>
        /// 지정된 Byte 길이만큼 String의 Byte String을 반환.
        /// </summary>
        public static string ByteSubString(this string pString, int pStartIndex, int pLength)
        {
            // The buffer holds exactly pLength bytes. Reading starts at byte pStartIndex and the
            // result is decoded from the whole buffer, so the returned text is always decoded from
            // pLength bytes.
            byte[] tbLine = new byte[pLength];
            MemoryStream tipStream = new MemoryStream();

            Encoding tpEncoding = Encoding.GetEncoding(0);
            StreamWriter tpStream = new StreamWriter(tipStream, tpEncoding);
            tpStream.Write(pString);
            tpStream.Flush();

            tipStream.Position = pStartIndex;
            tipStream.Read(tbLine, 0, pLength);

            tpStream.Dispose();
            tipStream.Dispose();

            return tpEncoding.GetString(tbLine, 0, tbLine.Length);
        }

        /// <summary>
        /// 지정된 문자열을 지정된 Byte 길이만큼 삭제한 String의 Byte String을 반환.
        /// </summary>
        public static string ByteRemove(this string pString, int pStartIndex, int pLength)
        {
            // The result buffer is the original byte length minus the removed span. For "abcdef"
            // with start 2 and length 2, the buffer holds 4 bytes.
            byte[] tbLine = new byte[ByteLength(pString) - pLength];
            MemoryStream tipStream = new MemoryStream();

            Encoding tpEncoding = Encoding.GetEncoding(0);
            StreamWriter tpStream = new StreamWriter(tipStream, tpEncoding);
            tpStream.Write(pString);
            tpStream.Flush();

            tipStream.Position = 0;
            // This copies the first pStartIndex bytes. It then jumps past the removed span and
            // copies the tail right after them; in the "abcdef" example, "ab" and then "ef" give
            // "abef".
            tipStream.Read(tbLine, 0, pStartIndex);
            int startPosition = (int)tipStream.Position;
            tipStream.Position = startPosition + pLength;
            tipStream.Read(tbLine, startPosition, (int)tipStream.Length - (int)tipStream.Position);

            tpStream.Dispose();
            tipStream.Dispose();

            return tpEncoding.GetString(tbLine, 0, tbLine.Length);
        }

        /// <summary>
        /// 지정된 문자열을 지정된 Byte길이에 부분을 지정된 문자로 대체하여 String의 Byte String을 반환.
        /// </summary>
        public static string ByteModify(this string pString, int pStartIndex, string pModString)
        {
            // Overwrites in place while keeping the total byte length: as many bytes as pModString
            // occupies are removed at pStartIndex, then pModString is inserted there. For example
            // "abcdef" with start 2 and "XY" becomes "abef" and then "abXYef".
            return ByteInsert(ByteRemove(pString, pStartIndex, ByteLength(pModString)),
                                pStartIndex,
                                pModString);
        }

        /// <summary>
        /// String의 지정된 문자열을 지정된 Byte 위치에 삽입하여 String의 Byte String을 반환.
        /// </summary>
        public static string ByteInsert(this string pString, int pStartIndex, string pInString)
        {
            int orgnLen = ByteLength(pString);
            int addLen = ByteLength(pInString);

            byte[] tbLine = new byte[orgnLen + addLen];
            MemoryStream tipStream = new MemoryStream();

            Encoding tpEncoding = Encoding.GetEncoding(0);
            StreamWriter tpStream = new StreamWriter(tipStream, tpEncoding);
            // The inserted text is appended after the original, so its bytes sit at offset orgnLen
            // and can be copied from there into the middle of the buffer.
            tpStream.Write(pString + pInString);
            tpStream.Flush();

            tipStream.Position = 0;
            // These are three copies into one buffer: the prefix up to pStartIndex, the inserted
            // bytes, then the original tail from pStartIndex. The last copy is limited to the
            // remaining buffer space, so the appended copy at the end is left out. For "abcd" with
            // start 1 and "XY", the result is "a", then "XY", then "bcd", giving "aXYbcd".
            tipStream.Read(tbLine, 0, pStartIndex);
            tipStream.Position = orgnLen;
            tipStream.Read(tbLine, pStartIndex, addLen);
            tipStream.Position = pStartIndex;
            tipStream.Read(tbLine, pStartIndex + addLen, tbLine.Length - (pStartIndex + addLen));

            tpStream.Dispose();
            tipStream.Dispose();

            return tpEncoding.GetString(tbLine, 0, tbLine.Length);
        }

        /// <summary>
        /// String을 지정된 Byte 길이만큼 String을 오른쪽으로 정렬하여 String의 Byte String을 반환.
        /// 남는 위치에 지정된 문자를 삽입.
        /// </summary>
        public static string BytePadRight(this string pString, char pFillChar, int pLength)
        {
            int iOrgValue = ByteLength(pString);
            string strR = "";

            // A shorter string is padded with (pLength - byte length) fill characters, for example
            // "ab" to 5 with '*' gives "ab***". A longer one is cut to pLength bytes, and an equal
            // one is returned unchanged.
            if (pLength > iOrgValue)
            {
                strR = pString + new string(pFillChar, pLength - iOrgValue);
            }
            else if (iOrgValue > pLength)
            {
                strR = ByteSubString(pString, 0, pLength);
            }
            else
            {
                strR = pString;
            }

            return strR;
        }

        /// <summary>
        /// String을 지정된 Byte 길이만큼 String을 왼쪽으로 정렬하여 String의 Byte String을 반환.
        /// 남는 위치에 지정된 문자를 삽입.
        /// </summary>
        public static string BytePadLeft(this string pString, char pFillChar, int pLength)
        {
            int iOrgValue = ByteLength(pString);
            string strR = "";

            // For a string not longer than pLength, the fill goes in front; when the byte length
            // equals pLength, the repeat count is 0 and the string comes back as is.
            if (iOrgValue > pLength)
            {
                strR = ByteSubString(pString, 0, pLength);
            }
            else
            {
                strR = new string(pFillChar, pLength - iOrgValue) + pString;
            }

            return strR;
        }

        /// <summary>
        /// String을 지정된 Byte 수만큼의 앞쪽을 잘라 String의 Byte String을 반환.
        /// </summary>
        public static string ByteLeft(this string pString, int pLength)
        {
            string stringReturn = pString;

            if (ByteLength(stringReturn) > pLength)
            {
                stringReturn = ByteSubString(stringReturn, 0, pLength);
            }

            return stringReturn;
        }

        /// <summary>
        /// String을 지정된 Byte 수만큼의 뒤쪽글 짤라 String의 Byte String을 반환.
        /// </summary>
        public static string ByteRight(this string pString, int pLength)
        {
            string stringReturn = pString;
            int iSize = ByteLength(stringReturn);

            // The last pLength bytes are taken: with 10 bytes and pLength 4, the slice starts at
            // byte 6.
            if (iSize > pLength)
            {
                stringReturn = ByteSubString(stringReturn, iSize - pLength, pLength);
            }

            return stringReturn;
        }

        /// <summary>
        /// 한글을 지정된 Byte 길이만큼으로 되도록 변환 하여줌
        /// </summary>
        public static string ByteConvertHan(this string pStr, int length)
        {
            string strReturn = "";

            // The body is fitted to length - 2 bytes, by cutting or by padding with spaces, so
            // that together with the two control characters added below it fills the requested
            // length.
            if (ByteLength(pStr) > length)
            {
                strReturn = ByteSubString(pStr, 0, length - 2);
            }
            else
            {
                strReturn = BytePadRight(pStr, ' ', length - 2);
            }

            // The body is wrapped between the shift-out (14) and shift-in (15) control characters.
            strReturn = (char)14 + strReturn + (char)15;
            return strReturn;
        }


        /// <summary>
        /// 한 문자에 해당하는 Asc 코드를 구함.
        /// </summary>
        /// <param name="strOneCharacter">ASC 코드값을 가져올 값</param>
        public static string ByteAsc(this string strOneCharacter)
        {
            // Returns the decimal value of the first ASCII byte, for example "A" gives "65".
            // ASCIIEncoding encodes characters outside ASCII as '?', so they give "63".
            System.Text.ASCIIEncoding asciiEncoding = new ASCIIEncoding();
            byte[] byteArray = asciiEncoding.GetBytes(strOneCharacter);
            return byteArray[0].ToString();
        }

        /// <summary>
        /// Null becomes an empty string; any other object becomes its ToString() text.
        /// </summary>
        public static string ByteNVL(object strString)
        {
            string strReturn = "";

            if (strString == null)
                strReturn = "";
            else
                strReturn = strString.ToString();

            return strReturn;
        }

        /// <summary>
        /// HEX값을 String으로 변환합니다. 전문통신용.
        /// </summary>
        public static string Hex2String(string sHexa)
        {
            string Result = string.Empty;

            // Every two hex digits, in either case, form one byte, and any other characters are
            // ignored by the regex. A byte of 0xFF becomes a space, and each other byte becomes
            // the character with that code, so "41FF42" gives "A B".
            Regex regex = new Regex("[0-9A-F]{2,2}", RegexOptions.IgnoreCase);
            foreach (Match match in regex.Matches(sHexa))
            {
                byte tmp = Convert.ToByte(match.Value, 16);

                Result += tmp == 0xFF ? Convert.ToChar(0x20).ToString() : Convert.ToChar(tmp).ToString();
            }

            return Result;
        }

        /// <summary>
        /// 해당 STRING 버퍼를 16진수로 변환합니다.
        /// </summary>
        public static string StringToHex(string asciiString)
        {
            string strHex = string.Empty;

            // Each character is written as its code in lowercase hex with at least two digits: "A"
            // gives "41", while a character above 0xFF gives more digits, such as "ac00".
            foreach (char tmp in asciiString)
            {
                int tmpValue = tmp;
                strHex += String.Format("{0:x2}", (uint)Convert.ToUInt32(tmpValue.ToString()));
            }

            return strHex;
        }

        /// <summary>
        /// XOR-SUM을 계산하고, 문자열 맨마지막에 추가하여 리턴 
        /// </summary>
        public static string CheckSum(string sHexa)
        {
            string Result = sHexa;

            byte? xor = null;

            Regex regex = new Regex("[0-9A-F]{2,2}", RegexOptions.IgnoreCase);
            // This XORs every two-digit hex byte of the input together, the first byte seeding the
            // running value. For "0102" the result is 0x03, and for "0FF0" it is 0xFF.
            foreach (Match match in regex.Matches(sHexa))
            {
                if (xor == null)
                {
                    xor = Convert.ToByte(match.Value, 16); 
                }
                else
                {
                    xor = (byte)((int?)xor ^ Convert.ToByte(match.Value, 16));
                }
            }

            // The checksum is appended as one character rather than as hex, and a checksum of 0xFF
            // is replaced by a space.
            Result += ((char)(xor == 0xFF ? 0x20 : xor.Value)).ToString();

            return Result;
        }


        public static string GetSubString(string strString, int pLength)
        {
            string strReturn = "";

            // The text is cut into pieces of pLength characters, with the last piece taking what
            // remains, and NewLine is added after every piece. "abcde" with 2 gives "ab", "cd" and
            // "e", each on its own line.
            for (int i = 0; (i * pLength) < strString.Length; i++)
            {
                strReturn += strString.Substring((i * pLength), ((i + 1) * pLength < strString.Length) ? pLength : (strString.Length - i * pLength)) + System.Environment.NewLine;
            }

            return strReturn;
        }

        #region include tag remove

        public static string RemoveSTYLETag(string content)
        {
            // The non-greedy match with Singleline removes each style block separately, even
            // across line breaks, and replaces it with a space before trimming.
            return content = Regex.Replace(content, @"<style.*?</style>", " ", RegexOptions.IgnoreCase | RegexOptions.Singleline).Trim();
        }

        public static string RemoveSCRIPTTag(string content)
        {
            return content = Regex.Replace(content, @"<script.*?</script>", " ", RegexOptions.IgnoreCase | RegexOptions.Singleline).Trim();
        }

        public static string RemoveHTMLTag(string content)
        {
            // The steps run from the innermost call outward: runs of spaces collapse to one, then
            // every tag becomes a space, then CR, LF and tab are deleted, then every entity such
            // as &nbsp; becomes a space, and finally the result is trimmed. Spaces created by the
            // tag and entity steps are not collapsed again.
            return content = Regex.Replace(
                            Regex.Replace(
                            Regex.Replace(
                            Regex.Replace(content, @" +", " "), @"</?[^>]+>", " "), @"[\r\n\t]", ""), @"&[^;]+;", " ").Trim();
                                     
        }

        #endregion
    }
}
