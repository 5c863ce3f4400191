namespace GTAConverter
{
    /// <summary>
    /// Picks the stream file (map cell) that a placement belongs to.
    /// </summary>
    public interface IStreamFilePicker
    {
        int GetStreamFileIndex(StreamFile coordinates);
    }
}
