namespace NormeTo
{
    /// <summary>
    /// エージェントの表示状態
    /// </summary>
    enum ControlState
    {
        ENABLE,         // Enable
        /// <summary>
        /// DISAGREE and AGREE both mark the consent step, differing only in direction of
        /// navigation.
        /// </summary>
        DISAGREE,       // 許諾（許諾に戻る）
        DISABLE,        // Disable
        CANCEL_SEND,    // 同期キャンセル
        AGREE           // 許諾（許諾に進む）
    }
}
