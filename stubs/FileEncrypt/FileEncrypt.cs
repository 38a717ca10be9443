// Stand-in for FileEncrypt, the outside library that decrypts the lesson videos, which is missing.
// It decrypts nothing and writes no file (the project writes no working decoder): it logs the
// call, so playback of an encrypted video stops here.
using System;
using UnityEngine;

public static class FileEncrypt
{
	public static void DecryptFile(string srcFile, string password, string dstFile, Action<int, int> progress)
	{
		StandIn.Log("[FileEncrypt] stand-in, nothing decrypted: " + srcFile + " -> " + dstFile);
	}
}
