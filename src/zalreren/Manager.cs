/*
 * Generic holder with a single public field of type T and no behaviour of its own.
 */
using UnityEngine;



namespace zalreren
{
    /// <summary> 値を保持しておくだけのマネージャ </summary>
    /// <remarks>カスタマイズしてください。</remarks>
    public class Manager<T>
    {
        #region Fields
		public T value;
        #endregion // Fields
    }
}
