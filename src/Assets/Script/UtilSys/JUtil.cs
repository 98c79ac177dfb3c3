using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using DictSys;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;

namespace UtilSys
{
    /////////////////////////////////////////////////////////////////////////
    // 잡다한 유틸들
    public class JUtil
    {
        public enum EJStrType
        {
            eSTR_Invalid = -1,
            eSTR_CapitalLetter,
            eSTR_SmallLetter,
            eSTR_JamoHangul,
            eSTR_SyllablesHangul,
            eSTR_Number
        }

        #region BytesCompress
        public static byte[] BytesCompress(byte[] compressByte)
        {
            byte[] resultBytes = null;

            using (MemoryStream compressedData = new MemoryStream())
            {
                using (DeflateStream zipStream = new DeflateStream(compressedData, CompressionMode.Compress))
                {
                    zipStream.Write(compressByte, 0, compressByte.Length);
                    zipStream.Flush();
                    zipStream.Close();
                }

                resultBytes = compressedData.ToArray();
            }

            return resultBytes;
        }
        #endregion
        #region BytesDeCompress
        public static byte[] BytesDeCompress(byte[] compressedBytes)
        {
            System.IO.MemoryStream msCompressed = new System.IO.MemoryStream(compressedBytes);
            System.IO.MemoryStream msDecomp = null;
            using (System.IO.Compression.DeflateStream CompressedData = new System.IO.Compression.DeflateStream(msCompressed, System.IO.Compression.CompressionMode.Decompress, true))
            {
                byte[] buffer = new byte[32768];
                int read = 0;
                msDecomp = new System.IO.MemoryStream();
                while (true)
                {
                    read = CompressedData.Read(buffer, 0, buffer.Length);

                    // 빈 스트림인 경우 Flush만 해주고 나간다.
                    if (read <= 0)
                    {
                        break;
                    }

                    msDecomp.Write(buffer, 0, read);
                }

                msDecomp.Flush();
                msDecomp.Seek(0, SeekOrigin.Begin);

                CompressedData.Flush();
                CompressedData.Close();
            }
            return msDecomp.ToArray();
        }
#endregion

        #region EncryptData
        public static byte[] EncryptData(byte[] arSrc)
        {
            string strKey = "KEY_PLACEHOLDER_KEY_PLACEHOLDER_";
            string strIV = strKey.Length.ToString() + "_IV_PLACEHOLD_";

            return EncryptData(arSrc, strKey, strIV);
        }
#endregion

#region DecryptData
        public static void DecryptData(byte[] arEncryptedData, out byte[] arOriData)
        {           
            string strKey = "KEY_PLACEHOLDER_KEY_PLACEHOLDER_";
            string strIV = strKey.Length.ToString() + "_IV_PLACEHOLD_";
            
            DecryptData(arEncryptedData, strKey, strIV, out arOriData);
        }
#endregion

#region EncryptData
        public static byte[] EncryptData(byte[] arSrc, string strPassword, string strIV)
        {
            RijndaelManaged aes = new RijndaelManaged();

            if (strPassword.Length != 32)
                return null;

            if (strIV.Length != 16)
                return null;

            aes.Key = Encoding.UTF8.GetBytes(strPassword);
            aes.IV = Encoding.UTF8.GetBytes(strIV);
            ICryptoTransform encryptor = aes.CreateEncryptor(aes.Key, aes.IV);

            MemoryStream memoryStream = new MemoryStream();
            CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);

            cryptoStream.Write(arSrc, 0, arSrc.Length);
            cryptoStream.FlushFinalBlock();

            return memoryStream.ToArray();
        }
#endregion
        #region DecryptData
        public static void DecryptData(byte[] arEncryptedData, string strPassword, string strIV, out byte[] arOriData)
        {
            RijndaelManaged aes = new RijndaelManaged();
            
            aes.Key = Encoding.UTF8.GetBytes(strPassword);
            aes.IV = Encoding.UTF8.GetBytes(strIV);
            
            ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV);
            
            MemoryStream memoryStream = new MemoryStream(arEncryptedData);
            CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);
            arOriData = new byte[arEncryptedData.Length];
            
            int iSize = 0; for (int n; (n = cryptoStream.Read(arOriData, iSize, arOriData.Length - iSize)) > 0; ) iSize += n;
            Array.Resize<byte>(ref arOriData, iSize);
            
            memoryStream.Close();
            cryptoStream.Close();
        }
        #endregion
        #region EncryptString
        public static string EncryptString(string strKey)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            des.Mode = CipherMode.ECB;
            des.Padding = PaddingMode.PKCS7;

            string strS = "DESKEY__";
            string strE = strS.Length.ToString() + "DES_IV_";

            des.Key = Encoding.UTF8.GetBytes(strS);
            des.IV = Encoding.UTF8.GetBytes(strE);

            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write);
            
            byte[] inputbyteArray = Encoding.UTF8.GetBytes(strKey.ToCharArray());
            cs.Write(inputbyteArray, 0, inputbyteArray.Length);
            cs.FlushFinalBlock();

            string EncrypData = Convert.ToBase64String(ms.ToArray());
            
            cs = null;
            ms = null;
            des = null;

            return EncrypData;
        }
#endregion
#region DecryptString
        public static string DecryptString(string strKey)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            des.Mode = CipherMode.ECB;
            des.Padding = PaddingMode.PKCS7;

            string strS = "DESKEY__";
            string strE = strS.Length.ToString() + "DES_IV_";

            des.Key = Encoding.UTF8.GetBytes(strS);
            des.IV = Encoding.UTF8.GetBytes(strE);

            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write);

            strKey = strKey.Replace(" ", "+");
            byte[] inputbyteArray = System.Convert.FromBase64String(strKey);
            cs.Write(inputbyteArray, 0, inputbyteArray.Length);
            cs.FlushFinalBlock();

            string DecrypData = Encoding.UTF8.GetString(ms.ToArray());

            cs = null;
            ms = null;
            des = null;

           return DecrypData;
        }
#endregion
        #region RemoveLast
        public static void RemoveLast(ref string str)
        {
            if (str.Length == 0)
            {
                return;
            }

            str = str.Remove(str.Length - 1);
        }
#endregion
        #region ReadTabTxt
        public static bool ReadTabTxt(string strPath, List<string> listSheet, out List< List<Dictionary<string, string>>> dictData )
        {
            dictData = new List<List<Dictionary<string, string>>>();

            for (int i = 0; i < listSheet.Count; i++)
            {
                string strValue;
                List<Dictionary<string, string>> listNode = new List<Dictionary<string, string>>();

                strValue = DictUnity.single.GetData(listSheet[i]);


                string[] str = strValue.Split('\n');

                if (str.Length == 0)
                {
                    return false;
                }

                string[] strKey = str[0].Split('\t');
                JUtil.RemoveLast(ref strKey[strKey.Length - 1]);

                int nKey = 0;
                for (int j = 0; j < strKey.Length; j++)
                {
                    // 먼저 공백(비어있는 컬럼은 무시한다.)
                    if (strKey[j] == string.Empty )
                    {
                        break;
                    }

                    nKey++;
                }

                // 유닛 검색
                for (int j = 1; j < str.Length - 1; j++)
                {
                    Dictionary<string, string> nodeInfo = new Dictionary<string, string>();

                    string[] strValues = str[j].Split('\t');
                    JUtil.RemoveLast(ref strValues[strValues.Length - 1]);

                    for (int k = 0; k < nKey; k++)
                    {
                        nodeInfo.Add(strKey[k], strValues[k]);
                    }

                    listNode.Add(nodeInfo);
                }

                dictData.Add(listNode);
            }

            return true;
        }
#endregion
        #region Load_Keyword
        //< keyword | keyword | keyword > 의 형태로 되어 있는 Keyword를 잘라서 가져오는 함수
        public static bool Load_Keyword(ref string strAll, out string str, string keyS, string keyE)
        {
            return Load_Keyword(ref strAll, out str, keyS, keyE, true);
        }
        public static bool Load_Keyword(ref string strAll, out string str, string keyS, string keyE, bool checklimit)
        {
            int i;

            i = 0;
            if (keyS.Length > 0)
            {
                i = strAll.IndexOf(keyS);
                if (i < 0)
                {
                    str = System.String.Empty;
                    return false;
                }
                i += keyS.Length;
            }

            if (i >= strAll.Length)
            {
                str = System.String.Empty;
                return false;
            }

            int nLimit = strAll.IndexOf(">");
            int j = strAll.IndexOf(keyE, i, strAll.Length - i);

            if (j < 0 || (j > nLimit && i < nLimit && checklimit == true))
            {
                str = System.String.Empty;
                return false;
            }

            if (keyE != ">" && (nLimit < i && nLimit > -1 && nLimit < strAll.Length && checklimit == true))
            {
                str = System.String.Empty;
                return false;
            }

            str = strAll.Substring(i, j - i);
            strAll = strAll.Substring(j + keyE.Length);

            return true;
        }
#endregion
#region GetStrType
        //! 분석하고자 하는 문자로부터 유니코드 범위를 이용해서
        //  해당 문자가  한글인지,영문인지,숫자인지 구분한다.
        //  Part로 나누는 작업을 하기전에 해야되는 작업.
        public static EJStrType GetStrType(char cCheck)
        {
            if (cCheck >= 'A' && cCheck <= 'Z')
            {
                return EJStrType.eSTR_CapitalLetter;
            }
            else if (cCheck >= 'a' && cCheck <= 'z')
            {
                return EJStrType.eSTR_SmallLetter;
            }
            else if ((cCheck >= 12593) && (cCheck <= 12686))
            {
                return EJStrType.eSTR_JamoHangul;
            }
            else if ((cCheck >= 44032) && (cCheck <= 55203))
            {
                return EJStrType.eSTR_SyllablesHangul;
            }
            else if (cCheck >= '0' && cCheck <= '9')
            {
                return EJStrType.eSTR_Number;
            }
            else if (cCheck >= '\uff10' && cCheck <= '\uff19')
            {
                return EJStrType.eSTR_Number;
            }
            else
            {
                return EJStrType.eSTR_Invalid;
            }
        }

#endregion
    }
}
