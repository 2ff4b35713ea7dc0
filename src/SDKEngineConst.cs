/*
 * Public table of PTZ command codes: single directions 1–4, lens and accessory actions 5–15,
 * diagonals 16–19, the two box-zoom codes 24 and 25, and preset codes 1–3.
 */
namespace DorriRo.Video.SDK
{
    public class SDKEngineConst
    {
        //添加摄像机控制掺数
        public const int CAMERA_PAN_UP = 1; //上
        public const int CAMERA_PAN_DOWN = 2; //下
        public const int CAMERA_PAN_LEFT = 3; //左
        public const int CAMERA_PAN_RIGHT = 4; //右
        public const int CAMERA_FOCUS_IN = 5;
        public const int CAMERA_FOCUS_OUT = 6;
        public const int CAMERA_IRIS_IN = 7;
        public const int CAMERA_IRIS_OUT = 8;
        public const int CAMERA_ZOOM_IN = 9;
        public const int CAMERA_ZOOM_OUT = 10;
        public const int CAMERA_LIGHT_CTRL = 11;
        public const int CAMERA_BRUSH_CTRL = 12;
        public const int CAMERA_HEATER_CTRL = 13;
        public const int CAMERA_AUX_CTRL = 14;
        public const int CAMERA_AUTO_TURN = 15;

        /// <summary>
        /// In this table the diagonals take 16–19, directly after CAMERA_AUTO_TURN.
        /// </summary>
        public const int CAMERA_UP_LEFT = 16; //左上
        public const int CAMERA_UP_RIGHT = 17; //右上
        public const int CAMERA_DOWN_LEFT = 18; //左下
        public const int CAMERA_DOWN_RIGHT = 19; //右下

        //3D放大
        public const int CAMERA_PAN_3DZoomFirst = 24;//拉框放大
        public const int CAMERA_PAN_3DZoomSecond = 25;//拉框缩小
        public const int PTZ_PRESET_SET = 1;
        public const int PTZ_PRESET_DELETE = 2;
        public const int PTZ_PRESET_GOTO = 3;
    }
}
