/*
 * Holds a fixed XML product catalogue in one string constant. The ProductListings root has sixteen
 * ProductListing entries. Each entry gives a Key attribute and Purchased and Fulfilled attributes
 * set to false, plus Name, Description, ProductId, ProductType, FormattedPrice, ImageUri, Keywords
 * and Tag elements. The product ids are one monthly_fee item, six numbered diamond packs, and
 * three ids each for month, season and half-year cards. Every entry shares the same Description,
 * Keywords and Tag text and has a Name that ends in the number from its Key.
 */
namespace WP8
{
	/// <summary>
	/// Serves only as a container: the class has no other members, and the constant is read through
	/// the type name as Config.DebugXml, with no instance needed.
	/// </summary>
	public class Config
	{
		/// <summary>
		/// Every listing uses ProductType Consumable, including the card ids, and has an empty
		/// ImageUri. The diamond packs cost $1.99 to $6.99 in step with their number, while
		/// monthly_fee and all nine card ids cost $0.99. Keys run from test1key to test16key, but
		/// test10key, test9key and test8key appear in that order and map to vocab_month_201012,
		/// 201011 and 201010. Because the field is const, the joined literals form one constant.
		/// When adding a listing, escape quotes inside attributes with a backslash and close the
		/// listing before the final ProductListings end tag.
		/// </summary>
		public const string DebugXml = 	"<?xml version=\"1.0\"?>" +
											"<ProductListings>" +
											"<ProductListing Key=\"test1key\" Purchased=\"false\" Fulfilled=\"false\">" +
											"<Name>Test Consumable Product1</Name>" +
											"<Description>A sample product listing</Description>" +
											"<ProductId>monthly_fee</ProductId>" +
											"<ProductType>Consumable</ProductType>" +
											"<FormattedPrice>$0.99</FormattedPrice>" +
											"<ImageUri></ImageUri>" +
											"<Keywords>test;product</Keywords>" +
											"<Tag>Additional text</Tag>" +
											"</ProductListing>" +
											"<ProductListing Key=\"test2key\" Purchased=\"false\" Fulfilled=\"false\">" +
											"<Name>Test Consumable Product2</Name>" +
											"<Description>A sample product listing</Description>" +
											"<ProductId>vocabgame.diamond1_pak</ProductId>" +
											"<ProductType>Consumable</ProductType>" +
											"<FormattedPrice>$1.99</FormattedPrice>" +
											"<ImageUri></ImageUri>" +
											"<Keywords>test;product</Keywords>" +
											"<Tag>Additional text</Tag>" +
											"</ProductListing>" +
											"<ProductListing Key=\"test3key\" Purchased=\"false\" Fulfilled=\"false\">" +
											"<Name>Test Consumable Product3</Name>" +
											"<Description>A sample product listing</Description>" +
											"<ProductId>vocabgame.diamond2_pak</ProductId>" +
											"<ProductType>Consumable</ProductType>" +
											"<FormattedPrice>$2.99</FormattedPrice>" +
											"<ImageUri></ImageUri>" +
											"<Keywords>test;product</Keywords>" +
											"<Tag>Additional text</Tag>" +
											"</ProductListing>" +
											"<ProductListing Key=\"test4key\" Purchased=\"false\" Fulfilled=\"false\">" +
											"<Name>Test Consumable Product4</Name>" +
											"<Description>A sample product listing</Description>" +
											"<ProductId>vocabgame.diamond3_pak</ProductId>" +
											"<ProductType>Consumable</ProductType>" +
											"<FormattedPrice>$3.99</FormattedPrice>" +
											"<ImageUri></ImageUri>" +
											"<Keywords>test;product</Keywords>" +
											"<Tag>Additional text</Tag>" +
											"</ProductListing>" +
											"<ProductListing Key=\"test5key\" Purchased=\"false\" Fulfilled=\"false\">" +
											"<Name>Test Consumable Product5</Name>" +
											"<Description>A sample product listing</Description>" +
											"<ProductId>vocabgame.diamond4_pak</ProductId>" +
											"<ProductType>Consumable</ProductType>" +
											"<FormattedPrice>$4.99</FormattedPrice>" +
											"<ImageUri></ImageUri>" +
											"<Keywords>test;product</Keywords>" +
											"<Tag>Additional text</Tag>" +
											"</ProductListing>" +
											"<ProductListing Key=\"test6key\" Purchased=\"false\" Fulfilled=\"false\">" +
											"<Name>Test Consumable Product6</Name>" +
											"<Description>A sample product listing</Description>" +
											"<ProductId>vocabgame.diamond5_pak</ProductId>" +
											"<ProductType>Consumable</ProductType>" +
											"<FormattedPrice>$5.99</FormattedPrice>" +
											"<ImageUri></ImageUri>" +
											"<Keywords>test;product</Keywords>" +
											"<Tag>Additional text</Tag>" +
											"</ProductListing>" +
											"<ProductListing Key=\"test7key\" Purchased=\"false\" Fulfilled=\"false\">" +
											"<Name>Test Consumable Product7</Name>" +
											"<Description>A sample product listing</Description>" +
											"<ProductId>vocabgame.diamond6_pak</ProductId>" +
											"<ProductType>Consumable</ProductType>" +
											"<FormattedPrice>$6.99</FormattedPrice>" +
											"<ImageUri></ImageUri>" +
											"<Keywords>test;product</Keywords>" +
											"<Tag>Additional text</Tag>" +
											"</ProductListing>" +
											"<ProductListing Key=\"test10key\" Purchased=\"false\" Fulfilled=\"false\">" +
											"<Name>Test Consumable Product10</Name>" +
											"<Description>A sample product listing</Description>" +
											"<ProductId>vocab_month_201012</ProductId>" +
											"<ProductType>Consumable</ProductType>" +
											"<FormattedPrice>$0.99</FormattedPrice>" +
											"<ImageUri></ImageUri>" +
											"<Keywords>test;product</Keywords>" +
											"<Tag>Additional text</Tag>" +
											"</ProductListing>" +
											"<ProductListing Key=\"test9key\" Purchased=\"false\" Fulfilled=\"false\">" +
											"<Name>Test Consumable Product9</Name>" +
											"<Description>A sample product listing</Description>" +
											"<ProductId>vocab_month_201011</ProductId>" +
											"<ProductType>Consumable</ProductType>" +
											"<FormattedPrice>$0.99</FormattedPrice>" +
											"<ImageUri></ImageUri>" +
											"<Keywords>test;product</Keywords>" +
											"<Tag>Additional text</Tag>" +
											"</ProductListing>" +
											"<ProductListing Key=\"test8key\" Purchased=\"false\" Fulfilled=\"false\">" +
											"<Name>Test Consumable Product8</Name>" +
											"<Description>A sample product listing</Description>" +
											"<ProductId>vocab_month_201010</ProductId>" +
											"<ProductType>Consumable</ProductType>" +
											"<FormattedPrice>$0.99</FormattedPrice>" +
											"<ImageUri></ImageUri>" +
											"<Keywords>test;product</Keywords>" +
											"<Tag>Additional text</Tag>" +
											"</ProductListing>" +
											"<ProductListing Key=\"test11key\" Purchased=\"false\" Fulfilled=\"false\">" +
											"<Name>Test Consumable Product11</Name>" +
											"<Description>A sample product listing</Description>" +
											"<ProductId>vocab_season_202010</ProductId>" +
											"<ProductType>Consumable</ProductType>" +
											"<FormattedPrice>$0.99</FormattedPrice>" +
											"<ImageUri></ImageUri>" +
											"<Keywords>test;product</Keywords>" +
											"<Tag>Additional text</Tag>" +
											"</ProductListing>" +
											"<ProductListing Key=\"test12key\" Purchased=\"false\" Fulfilled=\"false\">" +
											"<Name>Test Consumable Product12</Name>" +
											"<Description>A sample product listing</Description>" +
											"<ProductId>vocab_season_202011</ProductId>" +
											"<ProductType>Consumable</ProductType>" +
											"<FormattedPrice>$0.99</FormattedPrice>" +
											"<ImageUri></ImageUri>" +
											"<Keywords>test;product</Keywords>" +
											"<Tag>Additional text</Tag>" +
											"</ProductListing>" +
											"<ProductListing Key=\"test13key\" Purchased=\"false\" Fulfilled=\"false\">" +
											"<Name>Test Consumable Product13</Name>" +
											"<Description>A sample product listing</Description>" +
											"<ProductId>vocab_season_202012</ProductId>" +
											"<ProductType>Consumable</ProductType>" +
											"<FormattedPrice>$0.99</FormattedPrice>" +
											"<ImageUri></ImageUri>" +
											"<Keywords>test;product</Keywords>" +
											"<Tag>Additional text</Tag>" +
											"</ProductListing>" +
											"<ProductListing Key=\"test14key\" Purchased=\"false\" Fulfilled=\"false\">" +
											"<Name>Test Consumable Product14</Name>" +
											"<Description>A sample product listing</Description>" +
											"<ProductId>vocab_halfyear_203010</ProductId>" +
											"<ProductType>Consumable</ProductType>" +
											"<FormattedPrice>$0.99</FormattedPrice>" +
											"<ImageUri></ImageUri>" +
											"<Keywords>test;product</Keywords>" +
											"<Tag>Additional text</Tag>" +
											"</ProductListing>" +
											"<ProductListing Key=\"test15key\" Purchased=\"false\" Fulfilled=\"false\">" +
											"<Name>Test Consumable Product15</Name>" +
											"<Description>A sample product listing</Description>" +
											"<ProductId>vocab_halfyear_203011</ProductId>" +
											"<ProductType>Consumable</ProductType>" +
											"<FormattedPrice>$0.99</FormattedPrice>" +
											"<ImageUri></ImageUri>" +
											"<Keywords>test;product</Keywords>" +
											"<Tag>Additional text</Tag>" +
											"</ProductListing>" +
											"<ProductListing Key=\"test16key\" Purchased=\"false\" Fulfilled=\"false\">" +
											"<Name>Test Consumable Product16</Name>" +
											"<Description>A sample product listing</Description>" +
											"<ProductId>vocab_halfyear_203012</ProductId>" +
											"<ProductType>Consumable</ProductType>" +
											"<FormattedPrice>$0.99</FormattedPrice>" +
											"<ImageUri></ImageUri>" +
											"<Keywords>test;product</Keywords>" +
											"<Tag>Additional text</Tag>" +
											"</ProductListing>" +
											"</ProductListings>";
	}
}
