/*
 * Static helpers used across the game. CipherTool wraps DES text encryption with Base64 output,
 * and RSA/SHA1 signing and verification with Base64 keys and signatures. GameTool holds extension
 * methods for parsing, random choices, deep copy by binary serialization, reflection-based type
 * lookup and creation, and recursive child search and component adding on Transforms. It also has
 * coroutines for layout rebuilding and for fetching a remote time into a NetMsg.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace MyCore
{
    /// <summary>
    /// 提供加密计算的方法
    /// </summary>
    public static class CipherTool
    {
        /// <summary>
        /// 加密方法
        /// </summary>
        public static string EncryptDES(string key, string iv, string text)
        {
            try
            {
                // Key and IV are taken as UTF-16 bytes, two per character, and DES needs exactly 8
                // bytes of each, so only 4-character strings work. Any other length throws, and
                // the method returns an empty string.
                DESCryptoServiceProvider desc = new DESCryptoServiceProvider();
                //声明字符集
                byte[] buffer = Encoding.Unicode.GetBytes(key);
                byte[] byteiv = Encoding.Unicode.GetBytes(iv);
                byte[] buffers = Encoding.Unicode.GetBytes(text);
                MemoryStream ms = new MemoryStream();

                CryptoStream Encstream = new CryptoStream(ms, desc.CreateEncryptor(buffer, byteiv), CryptoStreamMode.Write);
                Encstream.Write(buffers, 0, buffers.Length);
                Encstream.FlushFinalBlock();
                // 获得加密后的数据    
                byte[] cipherbs = ms.ToArray();
                //返回加密之后的数据，以Base64为编码格式    
                return Convert.ToBase64String(cipherbs);
            }
            catch
            {
                // Every failure yields an empty string, so callers test for an empty result to
                // detect it.
                return string.Empty;
            }
        }

        /// <summary>
        /// 解密方法
        /// </summary>
        public static string DecryptDES(string key, string iv, string text)
        {
            try
            {
                DESCryptoServiceProvider desc = new DESCryptoServiceProvider();
                byte[] buffer = Encoding.Unicode.GetBytes(key);
                byte[] byteiv = Encoding.Unicode.GetBytes(iv);
                // The text must be the Base64 output of EncryptDES made with the same key and IV.
                // Invalid Base64 throws, which returns an empty string, and the plaintext is read
                // back as UTF-16 to match EncryptDES.
                byte[] buffers = Convert.FromBase64String(text);
                MemoryStream ms = new MemoryStream();
                CryptoStream Decstream = new CryptoStream(ms, desc.CreateDecryptor(buffer, byteiv), CryptoStreamMode.Write);
                Decstream.Write(buffers, 0, buffers.Length);
                Decstream.FlushFinalBlock();
                return Encoding.Unicode.GetString(ms.ToArray());
            }
            catch
            {
                return string.Empty;
            }
        }

        //str_DataToSign 需要签名的字符串
        //str_Private_Key 私钥
        public static string HashAndSign(string str_DataToSign, string str_Private_Key)
        {
            // ASCIIEncoding turns every non-ASCII character into '?', so the signature covers that
            // replaced form. VerifySignedHash encodes the same way, so both sides agree.
            byte[] bytesToSign = new ASCIIEncoding().GetBytes(str_DataToSign);

            try
            {
                RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
                // The private key is a Base64-encoded CSP blob, such as the output of
                // ExportCspBlob(true).
                rsa.ImportCspBlob(Convert.FromBase64String(str_Private_Key));
                //字符串签名
                return Convert.ToBase64String(rsa.SignData(bytesToSign, new SHA1CryptoServiceProvider()));
            }
            catch (CryptographicException ex)
            {
                Console.WriteLine(ex.Message);
                // A CryptographicException while importing the key or signing gives null, and its
                // message is written only to the console.
                return null;
            }
        }

        //验证签名
        //str_DataToVerify 原文
        //str_SignedData 密文
        //str_Public_Key 公钥
        public static bool VerifySignedHash(string str_DataToVerify, string str_SignedData, string str_Public_Key)
        {
            // str_SignedData must be the Base64 signature that HashAndSign produced over the same
            // text.
            byte[] signedBytes = Convert.FromBase64String(str_SignedData);
            byte[] bytesToVerify = new ASCIIEncoding().GetBytes(str_DataToVerify);
            try
            {
                RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
                rsa.ImportCspBlob(Convert.FromBase64String(str_Public_Key));

                //验证签名
                return rsa.VerifyData(bytesToVerify, new SHA1CryptoServiceProvider(), signedBytes);
            }
            catch (CryptographicException ex)
            {
                Console.WriteLine(ex.Message);
                // A CryptographicException, such as a bad public key blob, reports false, the same
                // result as a signature mismatch.
                return false;
            }
        }
    }

    public static class GameTool
    {
        /// <summary>
        /// 是否包含其中之一
        /// </summary>
        public static bool ContainsMany<T>(this T e, params T[] arr)
        {
            // An empty arr returns false, and the comparison uses e.Equals, so it follows the
            // type's own equality.
            foreach (var item in arr)
            {
                if (e.Equals(item))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 字符串转int
        /// </summary>
        public static int ToInt(this string str)
        {
            // Any parse failure, such as "abc", null or a value beyond int range, leaves r at 0,
            // the same result as parsing "0".
            int r = 0;
            try
            {
                r = int.Parse(str);
            }
            catch
            {
            }
            return r;
        }

        public static int ToInt(this float f)
        {
            int r = 0;
            try
            {
                // Convert.ToInt32 rounds to the nearest integer with ties to even, so 2.5 gives 2
                // and 3.5 gives 4. NaN or out-of-range values throw and return 0.
                r = Convert.ToInt32(f);
            }
            catch { }
            return r;
        }

        /// <summary>
        /// 字符串转enum
        /// </summary>
        public static R ToEnum<R>(this string enumItem)
        {
            // Enum.Parse is case-sensitive here and throws for an unknown name instead of
            // returning a default.
            return (R)Enum.Parse(typeof(R), enumItem);
        }

        public static Type ToType(this string className)
        {
            // Looks only in the executing assembly and needs the namespace-qualified name. An
            // unknown name logs an error and returns null.
            Type target = System.Reflection.Assembly.GetExecutingAssembly().GetType(className);
            if (target == null)
            {
                CoreTool.LogError("反射类型不存在" + className);
            }
            return target;
        }

        /// <summary>
        /// 随机打乱list
        /// </summary>
        public static void RandomList<T>(this List<T> list)
        {
            // Runs Count times. Each pass takes the current first element and reinserts it at a
            // random index from 0 to Count-1 of the full list; e.g. with 3 items, the removed
            // element goes back at index 0, 1 or 2.
            for (int i = 0; i < list.Count; i++)
            {
                T temp = list[0];
                list.RemoveAt(0);
                list.Insert(UnityEngine.Random.Range(0, list.Count + 1), temp);
            }
        }

        public static T GetRandomOne<T>(this List<T> list)
        {
            // Random.Range with ints excludes the upper bound, so any index from 0 to Count-1 can
            // be picked. An empty list gives default(T).
            if (list.Count > 0)
                return list[UnityEngine.Random.Range(0, list.Count)];
            else
                return default(T);
        }

        /// <summary>
        /// 随机百分比
        /// </summary>
        /// <param name="probability">成功率 百分之x</param>
        /// <param name="min">最小随机数 默认 0</param>
        /// <param name="max">最大随机数 默认100以最大为准</param>
        public static bool GetRandomResult(int probability, int min = 0, int max = 100)
        {
            // The integer Range excludes max, so the defaults draw 0..99 and probability 30
            // succeeds on 30 of 100 values. A probability at or below min always fails, and one at
            // or above max always succeeds.
            return UnityEngine.Random.Range(min, max) < probability;
        }

        /// <summary>
        /// 深拷贝
        /// </summary>
        public static T Clone<T>(this T RealObject)
        {
            // BinaryFormatter needs the whole object graph marked Serializable, otherwise
            // Serialize throws. The result is a separate copy of the graph.
            MemoryStream stream = new MemoryStream();
            BinaryFormatter formatter = new BinaryFormatter();
            //序列化成流  
            formatter.Serialize(stream, RealObject);
            // Rewinds the stream so that Deserialize reads from the first byte written.
            stream.Position = 0;
            //反序列化成对象  
            return (T)formatter.Deserialize(stream);
        }

        //反射创建实例
        public static object CreateInstance(string className, params object[] args)
        {
            try
            {
                // The args pick the matching constructor. An unknown class name makes
                // CreateInstance return null, and a constructor that throws is logged and also
                // gives null.
                return System.Reflection.Assembly.GetExecutingAssembly().CreateInstance(className, false,
                    0, null, args, null, null);
            }
            catch (Exception e)
            {
                CoreTool.LogError(className + "构造实例失败" + e.ToString());
            }
            return null;
        }

        public static IEnumerator UpdateLayout(RectTransform rect)
        {
            // Must be run as a coroutine. The layout is rebuilt at once and again after the frame
            // has rendered, so sizes that change during the frame are applied.
            LayoutRebuilder.ForceRebuildLayoutImmediate(rect);
            yield return new WaitForEndOfFrame();
            LayoutRebuilder.ForceRebuildLayoutImmediate(rect);
        }

        public static Transform GetChild(this Transform parent, string name)
        {
            // Transform.Find checks direct children and also accepts a relative path such as
            // Have/Select. If that misses, children are searched depth-first and the first match
            // wins, with null when nothing matches.
            Transform trans = parent.Find(name);
            if (trans != null)
                return trans;
            foreach (Transform child in parent)
            {
                trans = GetChild(child, name);
                if (trans != null)
                    return trans;
            }
            return trans;
        }

        public static T GetChild<T>(this Transform parent,string name)
        {
            var t= GetChild(parent,name);
            // Returns default(T) when no such child exists; otherwise GetComponent decides, giving
            // null when the child lacks the component.
            if (t != null)
                return t.GetComponent<T>();
            else
                return default(T);
        }

        public static T AddComponent<T>(this Transform parent, string name = null) where T : Component
        {
            // With no name, the component goes on parent itself. With a name, it goes on the first
            // descendant GetChild finds, and a missing one logs a warning and returns null.
            if (string.IsNullOrEmpty(name))
            {
                return parent.gameObject.AddComponent<T>();
            }
            else
            {
                Transform trans = GetChild(parent, name);
                if (trans != null)
                {
                    return trans.gameObject.AddComponent<T>();
                }
                else
                {
                    CoreTool.LogWarning(name + "不存在，添加" + typeof(T) + "失败");
                    return default(T);
                }
            }
        }

        /// <summary>
        /// 屏幕射线
        /// </summary>
        public static RaycastHit ScreenRay(Vector2 screenPos)
        {
            RaycastHit hitInfo;
            // Requires a camera tagged MainCamera and reaches only 100 units. On a miss, hitInfo
            // stays default, so callers check its collider for null.
            Physics.Raycast(Camera.main.ScreenPointToRay(screenPos), out hitInfo, 100);
            return hitInfo;
        }

        /// <summary>
        /// 复制内容到剪切板
        /// </summary>
        public static void CopyToClipboard(string input)
        {
            GUIUtility.systemCopyBuffer = input;
            // Shows a confirmation popup with a single OK button once the clipboard is set.
            MsgPopFixedWidth.Set(E_MsgPopBtnType.Ok, input + "\n复制成功");
        }

        /// <summary>
        /// 获取服务器当前时间
        /// </summary>
        public static IEnumerator GetTime(NetMsg msg)
        {
            // Must be run as a coroutine, and results come back only through msg: its date is set
            // on success, and its text holds an error message otherwise.
            UnityWebRequest www = UnityWebRequest.Get("http://www.hko.gov.hk/cgi-bin/gts/time5a.pr?a=1");
            yield return www.SendWebRequest();
            string result_Error = "错误信息：";

            if (www.isNetworkError || www.isHttpError)
            {
                result_Error += www.error;
                msg.text = result_Error;
                yield break;
            }

            try
            {
                // Drops the first two characters of the response and reads the rest as
                // milliseconds added to a fixed base time. A body that does not parse puts the raw
                // text into msg.text.
                string timeTemp = www.downloadHandler.text.Substring(2);
                double unixTime = Convert.ToDouble(timeTemp);
                DateTime timeResult = new DateTime(1970, 1, 1, 8, 0, 0);
                msg.date = timeResult.AddMilliseconds(unixTime);
            }
            catch
            {
                result_Error += www.downloadHandler.text;
                msg.text = result_Error;
            }
        }

        /// <summary>
        /// Holder that GetTime fills in, since a coroutine cannot return a value.
        /// </summary>
        public class NetMsg
        {
            public DateTime date;
            public string text;
        }
    }
}
