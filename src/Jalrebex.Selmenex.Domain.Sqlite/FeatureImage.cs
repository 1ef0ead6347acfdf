/*
 * Defines three SQLite tables for attachments, and sqlite-net stores each byte[] property as a
 * blob. FeatureImage and FeatureLsr link to their owner through a ParentId and ParentType pair, so
 * one table can serve several owner kinds. HazardImage links only to a CloseCall.
 */
namespace Jalrebex.Selmenex.Domain.Sqlite {
    using SQLite;

    public class FeatureImage {
        public FeatureImage() {
        }

        [PrimaryKey]
        [AutoIncrement]
        public int FeatureImageId { get; set; }

        /// <summary>
        /// ParentId only has meaning together with ParentType, because IDs from different tables
        /// can collide.
        /// </summary>
        public int ParentId { get; set; }

        public string ParentType { get; set; }

        public byte[] Data { get; set; }
    }

    public class FeatureLsr {
        public FeatureLsr() {
        }

        [PrimaryKey]
        [AutoIncrement]
        public int FeatureLsrId { get; set; }

        public int ParentId { get; set; }

        public string ParentType { get; set; }

        public int LsrItemConfigId { get; set; }
    }

    public class HazardImage {
        public HazardImage() {
        }

        [PrimaryKey]
        [AutoIncrement]
        public int HazardImageId { get; set; }

        /// <summary>
        /// Holds the CloseCallId of the owning CloseCall row.
        /// </summary>
        public int CloseCallId { get; set; }

        public byte[] Data { get; set; }
    }
}
