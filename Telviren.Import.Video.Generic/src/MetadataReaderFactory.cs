using Telviren.Interfaces;

namespace Telviren.Import.Video.Generic
{
    public static class MetadataReaderFactory
    {
        /// <summary>
        /// The type is a file extension with its dot, as Path.GetExtension gives it. Matching is
        /// case sensitive, so ".CSV", null or any unknown type falls back to the CSV reader.
        /// </summary>
        public static IMetadataReader Create(string type)
        {
            switch (type)
            {
                case ".csv":
                    return new CSVMetadataReader();

                case ".json":
                    return new JsonMetadataReader();

                default:
                    return new CSVMetadataReader();
            }
        }
    }
}
