/*
 * Checks a redeem code of the form amount|date|signature against a signature over the amount, the
 * date and this device's unique id, using the embedded public key. On success it passes the amount
 * and date to PlayerModel.PyAdd and returns that method's message; every failure returns a message
 * string instead of throwing.
 */
using MyCore;
using UnityEngine;

/// <summary>
/// 暗号模型
/// </summary>
public class CipherModel : Singleton<CipherModel>
{
    private const string m_PublicKey = "BgIAAACkAABSU0ExAAQAAAEAAQBZUJX9+kOFKCFCjXYdnYMj1a6Coi+UeC/lmxVe8akm25fGdvkQyWJ62AKzHW2gYOCrnZ75PU4hsIw2B33l0Z/KJE9U6FEfAoEvQvbYgeTik5+FGjRBOGPsHpB3Bo9+tPRJVM+UIWLmlzmetfv0l8P69FTVI++wsTwHtMGJNGNHuw==";

    /// <summary>
    /// 使用暗号
    /// </summary>
    public string UseCipher(string text)
    {
        try
        {
            // Splits into at most three pieces with empty pieces dropped. Fewer than three pieces
            // makes the indexing below throw, which the catch turns into the unrecognised-code
            // message.
            var contentAndSignedAndPubKey = text.Split(new[] { '|' }, 3, System.StringSplitOptions.RemoveEmptyEntries);
            var deviceStr = SystemInfo.deviceUniqueIdentifier;
            // The signed text ends with the device id, so a code signed for one device fails
            // verification on another.
            if (!CipherTool.VerifySignedHash($"{contentAndSignedAndPubKey[0]}|{contentAndSignedAndPubKey[1]}|{deviceStr}", contentAndSignedAndPubKey[2], m_PublicKey))
            {
                return "验证失败\n暗号被篡改";
            }

            var num = GameTool.ToInt(contentAndSignedAndPubKey[0]);
            var date = long.Parse(contentAndSignedAndPubKey[1]);
            // The date value acts as the code's one-time key in PyAdd.
            return Singleton<PlayerModel>.Instance.PyAdd(date, num);
        }
        catch
        {
            return "无法识别此暗号\n";
        }
    }
}
