/*
 * Holds a fixed table of eight colours and draws a requested number of distinct colours from it in
 * random order.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LineXStyles  {

    /// <summary>
    /// 每次都需要随机顺序出来
    /// </summary>
    public static Color[] colors = new Color[]
    {
                new Color(0.674f,1,0.968f,1),
                new Color(0.674f,1,0.674f,1),
                new Color(0.964f,0.878f,0.662f,1),
                new Color(1f,0.705f,0f,1),
                new Color(1,0.215f,0.215f,1),
                new Color(1,0.521f,0.521f,1),
                new Color(1,0,0.8f,1),
                new Color(0.552f,0.396f,1,1)
    };
    /// <summary>
    /// Rejection sampling: random indices 0 to 7 are drawn and repeats are skipped, so count must
    /// be at most 8 for the loop to finish. Example: count 3 may yield the colours at indices 5, 0
    /// and 2.
    /// </summary>
    public static Color[] GetRandomColors(int count)
    {
        Color[] outArr = new Color[count];
        ArrayList alist = new ArrayList();
        int j = 0;
        while (j < count)
        {
            int idx = Random.Range(0, 8);
            Color c = colors[idx];
            if (alist.Contains(idx) == false)
            {
                outArr[j] = c;
                alist.Add(idx);
                j++;
            }
        }
        return outArr;
    }

}
