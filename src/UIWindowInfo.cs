using UnityEngine;

//窗口信息脚本[绑定在窗口预设上]
public class UIWindowInfo : MonoBehaviour
{
    //窗口类型
    public WindowType wndType;
}
