/*
 * Holds the columns of a product type as SQLite stores them and Json.NET serializes them. The
 * mass, volume and unit ids and their equivalences are nullable, so any of them can be absent,
 * while quantity is always present.
 */
using SQLite;
using Newtonsoft.Json;

namespace mInventory.Models
{
    /// <summary> The stored fields of a product type, read by its quantity computations </summary>
    public partial class ProductType
    {
        public int Id { get; set; }
        public string pt_name { get; set; }
        public string pt_description { get; set; }
        public int measuring_unit { get; set; }
        public int? mass_unit { get; set; }
        public int? volume_unit { get; set; }
        public int? unit { get; set; }
        public decimal? unit_conv_fact { get; set; }
        public decimal quantity { get; set; }
        public decimal? mass_unit_equivalence { get; set; }
        public decimal? volume_unit_equivalence { get; set; }
        public decimal? unit_equivalence { get; set; }
        /// <summary>
        /// It is neither a table column nor part of the JSON, so its value is lost whenever the
        /// record is stored or serialized.
        /// </summary>
        [SQLite.Ignore]
        [JsonIgnore]
        public string searTitle { get; set; }
    }
}
