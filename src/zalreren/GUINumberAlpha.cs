/*
 * Sets the alpha of each direct child's SpriteRenderer while keeping its colour, so every child
 * needs a SpriteRenderer. GUIStageSelect uses it to fade its number rows.
 */
using UnityEngine;

namespace zalreren
{
    public class GUINumberAlpha : MonoBehaviour
    {
        private void Start()
        {
        }
        private void Update()
        {
        }
        public void setAlpha(float alpha)
        {
            for (int i = 0; i < base.transform.childCount; i++)
            {
                Color color = base.transform.GetChild(i).gameObject.GetComponent<SpriteRenderer>().color;
                color.a = alpha;
                base.transform.GetChild(i).gameObject.GetComponent<SpriteRenderer>().color = color;
            }
        }
    }
}
