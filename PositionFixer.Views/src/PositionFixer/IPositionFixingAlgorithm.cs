namespace PositionFixer
{
    /// <summary>
    /// A position-fixing algorithm, found by PositionFixer as a MEF export of this type in the
    /// program's folder. The program runs Match on a fresh instance per recording.
    /// </summary>
    public interface IPositionFixingAlgorithm
    {
        string Name { get; }

        bool SupportsTimeZones { get; }

        bool IsReadyForProcessing(PositionFixingContext ctx);

        /// <summary>
        /// Fixes the positions in ctx.FramesSet; true when the frames set is to be saved.
        /// </summary>
        bool Match(PositionFixingContext ctx, ref int countUpdated);
    }

    public interface IPositionFixingAlgorithmWithSettings : IPositionFixingAlgorithm
    {
        IPositionFixingAlgorithmSettings ShowSettingsEditor(IPositionFixingAlgorithmSettings current);
    }

    public interface IPoistionFixingAlgorithmPosExtentions
    {
        bool PosFileRequired { get; }
    }

    public interface IPositionFixingAlgorithmSettings
    {
    }
}
