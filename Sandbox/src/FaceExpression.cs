using System;
using System.Collections.Generic;

/// <summary>
/// One step of a face expression: at time2ChangeTex (in steps) the texture texName goes into
/// texture slot texIndex2Change.
/// </summary>
[Serializable]
public class FaceExpressionFrame
{
    public int time2ChangeTex;
    public int texIndex2Change;
    public int texName;
}

/// <summary>
/// A face expression of FaceExpressionMgr: type 0 plays on the eyes, any other on the mouth.
/// </summary>
[Serializable]
public class FaceExpression
{
    public int type;
    public List<FaceExpressionFrame> expression = new List<FaceExpressionFrame>();
}
