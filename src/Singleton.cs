/*
 * Lazily finds and caches one shared instance of each MonoBehaviour type T. The first Instance
 * read searches the loaded scene for a T. If none exists, it logs the scene name and returns null.
 */
using UnityEngine;

/// <summary>
/// DontDestroyOnLoad付きのSingletonのベース
/// </summary>

public class Singleton<T> : MonoBehaviour 
	where T:MonoBehaviour
{
    //---変数---
    //実体
    static T instance;


    //---アクセサ---	
    /// <summary>
    /// 何処からでも参照可能なメソッド
    /// メソッド呼び出し元でInstance.***.*** と記述することで参照できる
    /// </summary>
    public static T Instance
    {
        // The null test uses Unity's object comparison, so a destroyed cached component counts as
        // missing and triggers a new search.
        get
        {
            // instanceが空ならば生成検証を行う
            if (instance == null)
            {
                //Hierarchy上のT型のコンポーネントをアタッチする
                instance = FindObjectOfType(typeof(T)) as T;

                //Hierarchy上のT型のコンポーネントが無い場合は生成も検証も終了する
                if (instance == null)
                {
                    Debug.Log("Singleton.cs Instance : " + typeof(T) +
                              " doesn't exist in Scene:" + Application.loadedLevelName + ".");
                }
            }
            // This can be null, which is why the Sound accessors and their callers check before
            // use.
            return instance;
        }
    }
}
