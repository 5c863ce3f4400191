namespace GTAConverter
{
    /// <summary>
    /// A model entry of the mapper and the prop placer: its IDE record and, once assigned, its
    /// placement.
    /// </summary>
    public interface IMapperEntry
    {
        bool HasStream { get; }
        string ModelName { get; }
        string TextureName { get; }
        int LodLine { get; set; }
        int ModelID { get; }
        StreamFile Stream { get; }

        void CutNames(NameCutter cutter);
        void AddStream(StreamFile stream);
        void AddIDE(MapperIDE ide);
        void RemoveStream();
    }
}
