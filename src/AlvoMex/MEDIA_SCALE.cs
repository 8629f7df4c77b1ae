namespace AlvoMex
{
    public enum MEDIA_SCALE
    {
        /// <summary>
        /// Only this value is set explicitly; the rest follow as one to five.
        /// </summary>
        SCALE_X_TO_Y = 0, /* x 轴向到 y 轴 */    
        SCALE_X_TO_Z,     /* x 轴向到 z 轴 */    
        SCALE_Y_TO_X,     /* y 轴向到 x 轴 */    
        SCALE_Y_TO_Z,     /* y 轴向到 z 轴 */    
        SCALE_Z_TO_X,     /* z 轴向到 x 轴 */    
        SCALE_Z_TO_Y      /* z 轴向到 y 轴 */    
    }
}
