/*
 * Converts an amount entered for a product type into a stock quantity according to the product's
 * measuring unit. Each ComputeProdQuantity* method records the entered amount in the matching
 * *_unit_equivalence member and writes the converted amount to quantity. Most of them rescale the
 * amount to a base unit (kilograms, liters or whole pieces) with the static factor tables,
 * truncate it, multiply by the caller's conv_fact, truncate again and scale back by the inverse
 * factor. Only the mass-and-volume variant checks its inputs, and only in checkMode, against the
 * equivalences stored before the call; it alone can return false with a message. Barcode is a
 * plain synced record of barcode data for a product type.
 */
using System;
using Newtonsoft.Json;
using SQLite;
using Xamarin.Forms.Internals;

using mInventory.Models;

namespace mInventory.Models
{
    public partial class ProductType : SyncEntry
    {
        /// <summary>
        /// Units that mass_unit can hold; the Description text is the display name, and
        /// GetConvFactorMass converts between them with Unit giving factor 1.
        /// </summary>
        public enum MassUnit
        {
            [System.ComponentModel.Description("Pieces")]
            Unit = 0,
            [System.ComponentModel.Description("Kilograms")]
            KG = 1,
            [System.ComponentModel.Description("Tons")]
            Ton = 2,
            [System.ComponentModel.Description("Pounds")]
            Pound = 3
        }

        /// <summary>
        /// Units that volume_unit can hold; GetConvFactorVol converts between them, and Unit gives
        /// factor 1.
        /// </summary>
        public enum VolumeUnit
        {
            [System.ComponentModel.Description("Pieces")]
            Unit = 0,
            [System.ComponentModel.Description("Liters")]
            Liters = 1,
            [System.ComponentModel.Description("Galons")]
            Galons = 2,
            [System.ComponentModel.Description("Fluid ounces")]
            FlOz = 3,
            [System.ComponentModel.Description("Cubic meters")]
            M3 = 4,
            [System.ComponentModel.Description("Cubic feet")]
            Ft3 = 5
        }

        /// <summary>
        /// Selects the branches taken: Mass and MassAndUnit in the mass method, Volume in the
        /// volume method, Unit and MassAndUnit in the unit method; any other value leaves that
        /// method without unit rescaling.
        /// </summary>
        public enum MeasuringUnit
        {
            [System.ComponentModel.Description("Mass")]
            Mass = 0,
            MassAndVolume = 1,
            MassAndUnit = 2,
            Volume = 3,
            Unit = 4
        }

        /// <summary>
        /// searTitle is built from pt_name and pt_description as they stand at construction, so
        /// after changing either one, call SearTitle again.
        /// </summary>
        public ProductType()
        {
            SearTitle();
        }

        public void SearTitle()
        {
            searTitle = Utils.RemoveExtraSpaces((pt_name ?? "") + " " + (pt_description ?? ""));
        }
        /// <summary>
        /// Variant with no unit rescaling: quantity is conv_fact times the input, truncated toward
        /// zero. The input is copied to every equivalence whose unit is set (mass and volume
        /// rounded to two places, units truncated), and each equivalence without a unit is cleared.
        /// Example: conv_fact 100 and input 2.567 give quantity 256, mass or volume equivalence
        /// 2.57 and unit equivalence 2.
        /// </summary>
        public bool ComputeProdQuantity(decimal conv_fact, decimal valDecimal, bool checkMode, out string result)
        {
            result = "";
            bool ok = true;
            quantity = Math.Truncate(conv_fact * valDecimal);
            if (mass_unit != null) mass_unit_equivalence = Math.Round(valDecimal, 2);
            else mass_unit_equivalence = null;
            if (volume_unit != null) volume_unit_equivalence = Math.Round(valDecimal, 2);
            else volume_unit_equivalence = null;
            if (unit != null) unit_equivalence = Math.Truncate(valDecimal);
            else unit_equivalence = null;
            return ok;
        }

        /// <summary>
        /// For Mass, the input is kept in mass_unit_equivalence, converted to kilograms and
        /// truncated to whole kilograms, and conv_mass is the factor that turns kilograms back into
        /// the entered unit. MassAndUnit also multiplies by unit_conv_fact (1 when unset) before
        /// truncating and divides it back out. Example with Ton, input 2.5 and conv_fact 1: the
        /// input becomes 2500 kg and quantity is 2500 × 0.001 = 2.5. With Pound and input 3: 1.36
        /// kg truncates to 1, so quantity is about 2.2046.
        /// </summary>
        public bool ComputeProdQuantityMass(decimal conv_fact, decimal valDecimal, bool checkMode, out string result)
        {
            result = "";
            bool ok = true;
            MassUnit unit;
            decimal conv_mass = 1M;
            decimal? mass_to_base_conv_fact = null;
            switch ((ProductType.MeasuringUnit)measuring_unit)
            {
                case ProductType.MeasuringUnit.Mass:
                    // The cast needs mass_unit to hold a value whenever measuring_unit is Mass or
                    // MassAndUnit.
                    unit = (MassUnit)mass_unit;
                    mass_to_base_conv_fact = ProductType.GetConvFactorMass(unit, MassUnit.KG);
                    mass_unit_equivalence = valDecimal;
                    valDecimal = Math.Truncate(mass_to_base_conv_fact.Value * valDecimal);
                    conv_mass = 1 / mass_to_base_conv_fact.Value;
                    break;
                case ProductType.MeasuringUnit.MassAndUnit:
                    unit = (MassUnit)mass_unit;
                    mass_to_base_conv_fact = ProductType.GetConvFactorMass(unit, MassUnit.KG);
                    mass_unit_equivalence = valDecimal;
                    valDecimal = Math.Truncate(mass_to_base_conv_fact.Value * valDecimal * (unit_conv_fact ?? 1M));
                    // When unit_conv_fact is set it must be nonzero, because conv_mass divides by
                    // it.
                    conv_mass = 1 / (mass_to_base_conv_fact.Value * (unit_conv_fact ?? 1M));
                    break;
            }

            // Truncation happens twice, in the base unit above and again after multiplying by
            // conv_fact, so quantity is always a whole multiple of conv_mass.
            quantity = Math.Truncate(conv_fact * valDecimal) * conv_mass;

            return ok;
        }

        /// <summary>
        /// valD1 is the mass input and valD2 the volume input. The volume input is stored, checked
        /// in checkMode, and reaches quantity only through the volume unit's factor in conv_vol.
        /// quantity comes from valD1 in whole kilograms times conv_fact, truncated, then divided by
        /// the kilogram factor and by conv_vol.
        /// </summary>
        public bool ComputeProdQuantityMassAndVolume(decimal conv_fact, decimal valD1, decimal valD2, bool checkMode, out string result)
        {
            result = "";
            bool ok = true;
            // These bounds are read before the equivalences are overwritten below, so checkMode
            // compares the new inputs with the previously stored amounts; the lower bound is 0,
            // and a null maximum skips its check.
            decimal? maxMass = mass_unit_equivalence, minMass = 0M, maxVol = volume_unit_equivalence, minVol = 0M;
            var valDecimal = valD2;
            MassUnit unit;
            decimal conv_mass = 1M, conv_vol = 1M;
            decimal? mass_to_base_conv_fact = null, vol_to_base_cf = null;
            unit = (MassUnit)mass_unit;
            vol_to_base_cf = ProductType.GetConvFactorVol((VolumeUnit)volume_unit, VolumeUnit.Liters);
            // This is assigned before the range check, so it already holds valD2 even when that
            // input is then rejected.
            volume_unit_equivalence = valDecimal;
            if (checkMode)
            {
                if (maxVol != null)
                {
                    // Both bounds are inclusive: with a stored maximum of 10, inputs from 0
                    // through 10 pass and 10.01 fails with the message below.
                    ok = valDecimal >= minVol && valDecimal <= maxVol;
                    if (!ok)
                    {
                        result = "Invalid volume input (" + valDecimal + "), it must be between " + minVol + " and " + maxVol;
                        return false;
                    }
                }
            }
            valDecimal = Math.Truncate(vol_to_base_cf.Value * valDecimal);
            // This parses as (1 / vol_to_base_cf) times unit_conv_fact; for example, Galons with
            // no unit_conv_fact gives about 0.264172.
            conv_vol = 1 / vol_to_base_cf.Value * (unit_conv_fact ?? 1M);

            valDecimal = valD1;
            mass_to_base_conv_fact = ProductType.GetConvFactorMass(unit, MassUnit.KG);
            mass_unit_equivalence = valDecimal;
            if (checkMode)
            {
                if (maxMass != null)
                {
                    ok = valDecimal >= minMass && valDecimal <= maxMass;
                    if (!ok)
                    {
                        result = "Invalid mass input (" + valDecimal + "), it must be between " + minMass + " and " + maxMass;
                        return false;
                    }
                }
            }
            valDecimal = Math.Truncate(mass_to_base_conv_fact.Value * valDecimal);
            conv_mass = 1 / (mass_to_base_conv_fact.Value * conv_vol);

            // Example: Ton with Galons, valD1 2 and conv_fact 1 give 2000 kg and conv_mass = 1 /
            // (1000 × 0.264172) ≈ 0.0037854, so quantity ≈ 7.5708.
            quantity = Math.Truncate(conv_fact * valDecimal) * conv_mass;
            return ok;
        }

        /// <summary>
        /// For Volume, the input is kept in volume_unit_equivalence, converted to liters, truncated
        /// to whole liters, multiplied by conv_fact and scaled back by the inverse factor; other
        /// measuring units only truncate conv_fact times the input. Example with Galons, input 2
        /// and conv_fact 1: 7.57 L truncates to 7, so quantity = 7 / 3.785411784 ≈ 1.8492.
        /// </summary>
        public bool ComputeProdQuantityVolume(decimal conv_fact, decimal valDecimal, bool checkMode, out string result)
        {
            result = "";
            bool ok = true;
            VolumeUnit unit;
            decimal conv_vol = 1M;
            decimal? vol_to_unit_conv_fact = null;
            switch ((ProductType.MeasuringUnit)measuring_unit)
            {
                case ProductType.MeasuringUnit.Volume:
                    // The cast needs volume_unit to hold a value whenever measuring_unit is
                    // Volume.
                    unit = (VolumeUnit)volume_unit;
                    vol_to_unit_conv_fact = ProductType.GetConvFactorVol(unit, VolumeUnit.Liters);
                    volume_unit_equivalence = valDecimal;
                    valDecimal = Math.Truncate(vol_to_unit_conv_fact.Value * valDecimal);
                    conv_vol = 1 / vol_to_unit_conv_fact.Value;
                    break;
            }

            quantity = Math.Truncate(conv_fact * valDecimal) * conv_vol;
            return ok;
        }

        /// <summary>
        /// For Unit, the input is truncated to whole pieces with factor 1, while unit_equivalence
        /// keeps the untruncated input. MassAndUnit also divides the whole pieces by unit_conv_fact
        /// (1 when unset). Other measuring units skip the first truncation. Example: MassAndUnit
        /// with unit_conv_fact 12, input 30.7 and conv_fact 1 gives 30 pieces and a quantity of
        /// about 30 / 12 = 2.5.
        /// </summary>
        public bool ComputeProdQuantityUnit(decimal conv_fact, decimal valDecimal, bool checkMode, out string result)
        {
            result = "";
            bool ok = true;
            decimal conv_unit = 1;
            decimal? unit_to_base_conv_fact = null;
            switch ((ProductType.MeasuringUnit)measuring_unit)
            {
                case ProductType.MeasuringUnit.Unit:
                    unit_to_base_conv_fact = 1M;
                    unit_equivalence = valDecimal;
                    valDecimal = Math.Truncate(valDecimal);
                    conv_unit = 1 / unit_to_base_conv_fact.Value;
                    break;
                case ProductType.MeasuringUnit.MassAndUnit:
                    unit_to_base_conv_fact = unit_conv_fact ?? 1M;
                    unit_equivalence = valDecimal;
                    valDecimal = Math.Truncate(valDecimal);
                    conv_unit = 1 / unit_to_base_conv_fact.Value;
                    break;
            }

            quantity = Math.Truncate(conv_fact * valDecimal) * conv_unit;

            return ok;
        }

        /// <summary>
        /// Returns the factor from one mass unit to another; a Ton is 1000 kg. Pieces and same-unit
        /// pairs give 1.
        /// </summary>
        public static decimal GetConvFactorMass(MassUnit fromUnit, MassUnit toUnit)
        {
            // Any pair not matched below, including values outside MassUnit's members, keeps this
            // 1; every other reverse pair uses the reciprocal of its forward factor.
            var result = 1M;
            switch (fromUnit)
            {
                case MassUnit.Unit:
                    break;
                case MassUnit.KG:
                    switch (toUnit)
                    {
                        case MassUnit.Unit:
                            break;
                        case MassUnit.KG:
                            break;
                        case MassUnit.Ton:
                            // The factor multiplies an amount in fromUnit: 2 KG × 1/1000 = 0.002
                            // Ton.
                            result = 1 / 1000M;
                            break;
                        case MassUnit.Pound:
                            // 0.45359237 is the number of kilograms per pound, so KG to Pound
                            // divides by it: 1 kg ≈ 2.2046 lb.
                            result = 1 / 0.45359237M;
                            break;
                    }
                    break;
                case MassUnit.Ton:
                    switch (toUnit)
                    {
                        case MassUnit.Unit:
                            break;
                        case MassUnit.KG:
                            result = 1000M;
                            break;
                        case MassUnit.Ton:
                            break;
                        case MassUnit.Pound:
                            result = 1000M / 0.45359237M;
                            break;
                    }
                    break;
                case MassUnit.Pound:
                    switch (toUnit)
                    {
                        case MassUnit.Unit:
                            break;
                        case MassUnit.KG:
                            result = 0.45359237M;
                            break;
                        case MassUnit.Ton:
                            result = 0.45359237M / 1000M;
                            break;
                        case MassUnit.Pound:
                            break;
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// Returns the multiplier that turns an amount in fromUnit into toUnit, for example Galons
        /// to Liters 3.785411784 and Galons to FlOz 128. Unit on either side, same-unit pairs and
        /// unmatched values give 1, and each reverse pair uses the reciprocal of its forward
        /// constant. The ComputeProdQuantity* methods call it only with Liters as the target.
        /// </summary>
        public static decimal GetConvFactorVol(VolumeUnit fromUnit, VolumeUnit toUnit)
        {
            var result = 1M;
            switch (fromUnit)
            {
                case VolumeUnit.Unit:
                    break;
                case VolumeUnit.Liters:
                    switch (toUnit)
                    {
                        case VolumeUnit.Unit:
                            break;
                        case VolumeUnit.Liters:
                            break;
                        case VolumeUnit.Galons:
                            result = 1/3.785411784M;
                            break;
                        case VolumeUnit.FlOz:
                            result = 1 / 0.0295735295625M;
                            break;
                        case VolumeUnit.M3:
                            result = 1 / 1000M;
                            break;
                        case VolumeUnit.Ft3:
                            result = 1 / 28.316846592000004M;
                            break;
                    }
                    break;
                case VolumeUnit.Galons:
                    switch (toUnit)
                    {
                        case VolumeUnit.Unit:
                            break;
                        case VolumeUnit.Liters:
                            result = 3.785411784M;
                            break;
                        case VolumeUnit.Galons:
                            break;
                        case VolumeUnit.FlOz:
                            result = 128M;
                            break;
                        case VolumeUnit.M3:
                            result = 1/264.17205222134463M;
                            break;
                        case VolumeUnit.Ft3:
                            result = 1 / 7.480519480519481M;
                            break;
                    }
                    break;
                case VolumeUnit.FlOz:
                    switch (toUnit)
                    {
                        case VolumeUnit.Unit:
                            break;
                        case VolumeUnit.Liters:
                            result = 0.0295735295625M;
                            break;
                        case VolumeUnit.Galons:
                            result = 1 / 128M;
                            break;
                        case VolumeUnit.FlOz:
                            break;
                        case VolumeUnit.M3:
                            result = 1 / 33814.0227029855M;
                            break;
                        case VolumeUnit.Ft3:
                            result = 1 / 957.5065304954907M;
                            break;
                    }
                    break;
                case VolumeUnit.M3:
                    switch (toUnit)
                    {
                        case VolumeUnit.Unit:
                            break;
                        case VolumeUnit.Liters:
                            result = 1000M;
                            break;
                        case VolumeUnit.Galons:
                            result = 264.17205222134463M;
                            break;
                        case VolumeUnit.FlOz:
                            result = 33814.0227029855M;
                            break;
                        case VolumeUnit.M3:
                            break;
                        case VolumeUnit.Ft3:
                            result = 1 / 0.028316846592000002M;
                            break;
                    }
                    break;
                case VolumeUnit.Ft3:
                    switch (toUnit)
                    {
                        case VolumeUnit.Unit:
                            break;
                        case VolumeUnit.Liters:
                            result = 28.316846592000004M;
                            break;
                        case VolumeUnit.Galons:
                            result = 7.480519480519481M;
                            break;
                        case VolumeUnit.FlOz:
                            result = 957.5065304954907M;
                            break;
                        case VolumeUnit.M3:
                            result = 0.028316846592000002M;
                            break;
                        case VolumeUnit.Ft3:
                            break;
                    }
                    break;
            }
            return result;
        }
    }

    /// <summary>
    /// Barcode record holding prod_type_id, the category and product-type names and descriptions,
    /// and optional mass, volume and quantity; the attributes below keep searTitle out of the
    /// SQLite table and out of JSON.
    /// </summary>
    public class Barcode: SyncEntry
    {
        public int Id { get; set; }
        public int prod_type_id { get; set; }
        public string ShortBarCode { get; set; }
        public string ShortBarCodeExtra { get; set; }
        public string cat_name { get; set; }
        public string cat_description { get; set; }
        public string pt_name { get; set; }
        public string pt_description { get; set; }
        public decimal? mass { get; set; }
        public decimal? volume { get; set; }
        public decimal? quantity { get; set; }
        public bool active { get; set; }
        [SQLite.Ignore]
        [JsonIgnore]
        public string searTitle { get; set; }
    }
}
