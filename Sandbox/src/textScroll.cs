using UnityEngine;

/// <summary>
/// 名称：文本的滚动效果
/// 功能：对文本的滚动效果进行设置，加入到具体的游戏物体上，进行设置
/// </summary>
public class textScroll : MonoBehaviour
{
}
