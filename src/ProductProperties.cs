/// <summary>
/// Prices of the store's products by item id.
/// </summary>
public static class ProductProperties
{
	/// <summary>
	/// The yuan price of the pack with this pay code, or empty when no pack has it.
	/// </summary>
	public static string GetPruductPriceForCNY(string itemId)
	{
		ProductAttribute product = ProductConfig.Products == null ? null : ProductConfig.Products[itemId];
		return product == null ? string.Empty : product.PriceCNY;
	}
}
