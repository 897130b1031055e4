/*
 * Grows one line of the puzzle from a start cell by repeated random steps into free neighbours.
 * Each cell it takes is marked as picked and chained to the previous one through preGrid/nextGrid.
 */
using System.Collections;

public class LineXLineData
{
    public ArrayList list = new ArrayList();
    public int needCount;
    public LineXGrid headGrid;
    public int hasCount;
    public int lineIndex;

    public void Init(LineXGrid randomGrid, int needCount, int lineIndex)
    {
        this.needCount = needCount;
        this.hasCount = 1;
        this.lineIndex = lineIndex;
        this.headGrid = randomGrid;
        randomGrid.pickFlag = true;
        randomGrid.lineIndex = lineIndex;
        // Makes needCount attempts; once one fails the rest fail too, since the head and its
        // neighbours are unchanged, so hasCount ends between 1 and needCount + 1.
        for (int i = 0; i < needCount; i++)
        {
            if (ExtendGrid())
            {
                this.hasCount += 1;
            }
        }
    }
    //延伸当前线
    public bool ExtendGrid()
    {
        LineXGrid currentHead = headGrid;
        //1.获取随机的格子
        LineXGrid targetGrid = currentHead.GetRandomExtendGrid();
        if(targetGrid != null)
        {
            targetGrid.pickFlag = true;
            targetGrid.lineIndex = lineIndex;
            currentHead.nextGrid = targetGrid;
            targetGrid.preGrid = currentHead;
            headGrid = targetGrid;
            return true;
        }
        return false;
    }
}
