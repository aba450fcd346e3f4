/*
 * Holds one internal class, dd, which is declared with no members.
 */
using UnityEngine;
using System.Security.Cryptography;
using Facebook;
using Facebook.MiniJSON;

internal class dd
{
}
