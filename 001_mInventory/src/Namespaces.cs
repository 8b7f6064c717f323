// Namespaces that files import while nothing of them is used yet.
namespace mInventory.Services { }
namespace mInventory.Helpers { }
namespace mInventory.Resx { }
namespace ReusbaleCodes.Controls { }
namespace ReusbaleCodes.CustomControls { }
