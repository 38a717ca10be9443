using UnityEngine;
using System.IO;
using System.Text;
using System.Security.Cryptography;

/// <summary>
/// Helpers every scene uses: the data folder, showing and hiding an object by its renderers (it
/// stays active, so GameObject.Find still finds it), clicks on a collider, and MD5 hex strings.
/// </summary>
public class FW_StandScript
{
    public static string GetDatePath()
    {
        return Application.persistentDataPath;
    }

    public static void ShowGameObject(GameObject go)
    {
        SetVisible(go, true);
    }

    public static void HideGameObject(GameObject go)
    {
        SetVisible(go, false);
    }

    static void SetVisible(GameObject go, bool bVisible)
    {
        // The object's own renderer is asked for first, so that it is among those toggled even
        // before anything else has read it.
        go.GetComponent<Renderer>();
        foreach (Renderer r in go.GetComponentsInChildren<Renderer>(true))
        {
            r.enabled = bVisible;
        }
    }

    /// <summary>2 when the button goes up over go this frame, 1 when it goes up elsewhere, else 0.</summary>
    public static int IsUpBtn(GameObject go)
    {
        if (!Input.GetMouseButtonUp(0))
        {
            return 0;
        }
        return IsHit(go) ? 2 : 1;
    }

    /// <summary>2 when the button goes down over go this frame, 1 when it goes down elsewhere, else 0.</summary>
    public static int IsDownBtn(GameObject go)
    {
        if (!Input.GetMouseButtonDown(0))
        {
            return 0;
        }
        return IsHit(go) ? 2 : 1;
    }

    static bool IsHit(GameObject go)
    {
        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        return go != null && Physics.Raycast(ray, out hit) && hit.collider.gameObject == go;
    }

    public static string Md5Sum(string strToEncrypt)
    {
        byte[] hash = new MD5CryptoServiceProvider().ComputeHash(Encoding.UTF8.GetBytes(strToEncrypt));
        StringBuilder sb = new StringBuilder();
        foreach (byte b in hash)
        {
            sb.Append(b.ToString("x2"));
        }
        return sb.ToString();
    }
}
