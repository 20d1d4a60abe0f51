/*
 * setPos lays out the direct children in a row along x, starting at firstPos and spaced by
 * interval; child 2 lands at firstPos plus 2 * interval.
 */
using UnityEngine;

namespace zalreren
{
    public class GUIFilter : MonoBehaviour
    {
        public float interval = 0.10805f;
        private GameObject[] filters;
        public Vector3 firstPos;
        private void Start()
        {
            this.filters = new GameObject[base.transform.childCount];
        }
        public void setPos()
        {
            for (int i = 0; i < base.transform.childCount; i++)
            {
                this.filters[i] = base.transform.GetChild(i).gameObject;
                this.filters[i].transform.position = this.firstPos + new Vector3(this.interval * i, 0f, 0f);
            }
        }
        private void Update()
        {
        }
    }
}
