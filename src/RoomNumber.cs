/*
 * Shows a two-digit number by enabling one child object per digit. Start collects ten digit
 * objects under each of the first two child transforms, setNumber clamps and splits the value, and
 * disp hides every digit object before enabling the two that match. Start must run before
 * setNumber, because disp indexes the arrays that Start fills.
 */
using UnityEngine;

public class RoomNumber : MonoBehaviour
{

    public Vector3 firstPos;

    public int dispNumber;         // 表示する数値
    public int dispNumberDigit1;   // 表示する数値(１桁目) 
    public int dispNumberDigit2;   // 表示する数値(２桁目)
    public GameObject[] digit1 = new GameObject[10];         // 満タン表示用の数字を入れておく変数   
    public GameObject[] digit2 = new GameObject[10];         // 満タン表示用の数字を入れておく変数
    
    public float digit1OffsetX = 0.12f;
    public float digit2OffsetX = -0.12f;

    // Use this for initialization
    void Start()
    {
        // 最初にそれぞれDigit1とDigit2にあるオブジェクトを全て配列の中に入れる
        for (int i = 0; i < digit1.Length; i++)
        {
            // Child 0 holds the ones-digit objects and child 1 the tens-digit objects. Each needs
            // at least ten children, ordered by the digit they show.
            digit1[i] = transform.GetChild(0).GetChild(i).gameObject;
          
        }

        for (int i = 0; i < digit2.Length; i++)
        {
            digit2[i] = transform.GetChild(1).GetChild(i).gameObject;
        }

        // Moves the ones group right and the tens group left, by 0.12 each with the default
        // offsets.
        gameObject.transform.GetChild(0).transform.position += new Vector3(digit1OffsetX, 0, 0);
        gameObject.transform.GetChild(1).transform.position += new Vector3(digit2OffsetX, 0, 0);

        // Recorded after the shift so that InitNumbers restores this position.
        firstPos = gameObject.transform.position;
    }

    public void InitNumbers()
    {
        gameObject.transform.position = firstPos;
        // Zero scale hides the whole display.
        gameObject.transform.localScale = Vector3.zero;
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void setNumber(int num)
    {
        // Clamping keeps the tens index within 0..9, so 150 shows as 99.
        if (num > 99)
        {
            dispNumber = 99;
        }
        else
        {
            dispNumber = num;
        }

        // For example, 47 gives ones 7 and tens 4, and 5 gives ones 5 and tens 0, which enables
        // digit2[0].
        dispNumberDigit1 = dispNumber % 10;
        dispNumberDigit2 = dispNumber / 10;
        disp();
    }

    //表示の処理
    public void disp()
    {
        //一旦数値をすべてリセット
        for (int i = 0; i < digit1.Length; i++)
        {
            digit1[i].SetActive(false);
        }
        for (int i = 0; i < digit2.Length; i++)
        {
            digit2[i].SetActive(false);
        }

        digit1[dispNumberDigit1].SetActive(true);
        digit2[dispNumberDigit2].SetActive(true);
    }
}
