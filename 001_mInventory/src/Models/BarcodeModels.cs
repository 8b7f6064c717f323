/*
 * Defines the barcode layout choices, whose Description attributes hold display text, and an
 * exception that keeps the rejected barcode text alongside a fixed message.
 */
using System;


namespace mInventory.Models
{
    public enum BarcodeTemplate
    {
        [System.ComponentModel.Description("PSS4")]
        PSS4 = 0,
        [System.ComponentModel.Description("PSD8 (by category + prod. type)")]
        PSD8CategoryAndType = 1,
        [System.ComponentModel.Description("PSD4 (by quantity)")]
        PSD4Quantity = 2
    }

    public class BarcodeUnrecognizedFormat : Exception
    {
        public BarcodeUnrecognizedFormat(string unrecognized) : base("The barcode is not recognized!")
        {
            UnrecognizedBarcode = unrecognized;
        }

        public string UnrecognizedBarcode { get; private set; }
    }
}
