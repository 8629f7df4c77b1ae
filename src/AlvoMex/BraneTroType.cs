namespace AlvoMex
{
    /// <summary>
    /// 视频播放器类型
    /// </summary>
    public enum BraneTroType
    {
        /// <summary>
        /// Zero, so default(BraneTroType) and uninitialized fields read as UNKNOWN_PLAYER.
        /// </summary>
        UNKNOWN_PLAYER = 0,
        GPU_PLAYER, //GPU硬解
        GPU_PLUS_PLAYER, //GPU硬解增强
        CPU_PLAYER //CPU软解
    }
}
