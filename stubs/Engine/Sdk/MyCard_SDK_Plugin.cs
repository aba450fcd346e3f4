// Stand-in for the MyCard payment SDK plugin: payments are not rebuilt; it logs the calls and nothing is ever paid.
using UnityEngine;

public class MyCard_SDK_Plugin
{
    private string mAccount = "";
    private string mCharacterName = "";

    public void ChangeCharacter(string account, string characterName)
    {
        mAccount = account;
        mCharacterName = characterName;
    }

    public void MakeTransaction(string cpTxId, string amount, string product)
    {
        Debug.Log("MyCard transaction " + cpTxId + " (" + product + ", " + amount + ") for " + mAccount + "/" + mCharacterName + ": unpaid");
    }
}
