/*
 * Loads the purchasable product catalogue from a table that Utils.LoadEncryptTable returns as XML
 * text, and answers lookups on it. LoadTable is the usual entry point and hands the text to
 * LoadFromText, which rebuilds the shared products list on the lazily created Instance. The lookup
 * methods search that list by store product id or internal id plus platform. The remaining
 * predicates classify internal ids against fixed values, and GetTaskCategoryById maps those same
 * ids to TaskCategory values.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Collections.Generic;

/// <summary>
/// One catalogue row, holding the attribute values of one XML child element of the products
/// element.
/// </summary>
public class ProductItem
{
	public ProductItem(string pid_, string platform_, int inid, int diamondvalue, float realvalue, string title_, string desc_, string icon_, int showrank_)
	{
		product_id =pid_;
		platform =platform_;
		internal_id =inid;
		diamond_value =diamondvalue;
		real_value =realvalue;
		title = title_;
		desc = desc_;
		icon = icon_;
		showrank=showrank_;
	}
	
	public string product_id { get; set; }
	
	public string platform { get; set; }
	
	public int internal_id {get;set;}
	
	public int diamond_value { get; set;}
	
	public float real_value { get; set; }
	
	public string title { get; set; }
	
	public string desc { get; set; }
	
	public string icon { get; set; }
	
	public int showrank { get; set; }
	
	/// <summary>
	/// Only a fixed internal id counts as the stamina item, whatever its platform or product id.
	/// </summary>
	public bool IsStaminaItem(){
		return internal_id == 100001;
	}
}

/// <summary>
/// Holds the parsed catalogue in products, which is public and is replaced in place on each load,
/// so references to the list itself stay valid.
/// </summary>
public class PurchaseTable
{
	public PurchaseTable(){}
	
	private static PurchaseTable mInstance;
	
    public List<ProductItem> products = new List<ProductItem>();
	
	/// <summary>
	/// Creates the instance on first access with no locking. The products list stays empty until
	/// LoadTable or LoadFromText runs on it.
	/// </summary>
	public static PurchaseTable Instance {
		
		get {
			
			if(mInstance == null) {
				mInstance = new PurchaseTable();
			}
			
			return mInstance;
		}
	}
	
    public void LoadTable()
	{
        UnityEngine.Debug.Log("PurchaseTable LoadTable");
        
		// The table name is passed as is, and the returned string must be XML with a products
		// element under its root.
		string text = Utils.LoadEncryptTable("purchase_table");
		
		LoadFromText(text);
  	}
	
	public void LoadFromText(string text)
	{
		XDocument xdoc = new XDocument();
		using(StringReader textR = new StringReader(text))
		{
			XmlReaderSettings settings = new XmlReaderSettings();
			// With no resolver, external DTDs or entities named in the text are not fetched while
			// parsing.
			settings.XmlResolver = null;
			using(XmlReader reader = XmlReader.Create(textR, settings))
			{
				xdoc = XDocument.Load(reader);
			}
		}
		// The list is cleared only after the XML has parsed. Malformed XML therefore throws and
		// leaves the previous catalogue intact, but a bad attribute further down leaves a partly
		// rebuilt list.
		products.Clear();
		XElement xml = xdoc.Root;
		// Every child element of products is read as a product, whatever its tag name. A missing
		// products element makes the loop throw.
		XElement productElement = xml.Element("products");
         
		foreach(XElement productNode in productElement.Elements())
		{
            // Each attribute must be present, because Attribute returns null for a missing name
            // and reading Value would then throw. The numeric ones must parse, or int.Parse and
            // float.Parse throw.
            string productId = productNode.Attribute("product_id").Value;
            string platform = productNode.Attribute("platform").Value;
            int _internal_id = int.Parse(productNode.Attribute("internal_id").Value);
            int _diamond_value = int.Parse(productNode.Attribute("diamond_value").Value);
            float _real_value = float.Parse(productNode.Attribute("real_value").Value);
            // The title and desc fields receive these id attributes unchanged; no text is looked
            // up here.
            string _title_desc_id =  productNode.Attribute("title_desc_id").Value;
            string _desc_id =  productNode.Attribute("desc_id").Value;
            string _icon = productNode.Attribute("icon").Value;
			int _showrank = int.Parse(productNode.Attribute("showrank").Value);
			ProductItem dr = new ProductItem(productId, platform, _internal_id, 
				                                 _diamond_value, _real_value,
					                                 _title_desc_id, _desc_id, _icon,_showrank);
			products.Add(dr);
        }
		xdoc = null;
	}
	
	/// <summary>
	/// Find returns the first row in file order where both id and platform match exactly, or null
	/// when none does. Duplicate rows after the first are never returned.
	/// </summary>
	public ProductItem GetProductByProductId(string productid, string platform)
	{
		return products.Find(p => p.product_id == productid && p.platform == platform);
 	}
	
	public ProductItem GetProductByInteralId(int internalid, string platform)
	{
		return products.Find(p => p.internal_id == internalid && p.platform == platform);
	}
	
	/// <summary>
	/// FindAll returns a new list, which is empty when no row has this platform.
	/// </summary>
	public List<ProductItem> GetProductsByPlatform(string platform)
	{
		return products.FindAll(p=>p.platform.Equals(platform));
	}
	
	public bool IsExpeditionProduct(int internal_id)
	{
		return internal_id == 210001;
	}
	
	/// <summary>
	/// True for exactly ten ids: the four month ids, the three season ids and the three half-year
	/// ids checked below.
	/// </summary>
	public bool IsTimeCardReward(int internal_id)
	{
		return IsMonthReward(internal_id)
			|| IsSeasonReward(internal_id)
			|| IsHalfYearReward(internal_id);
	}
    
    public bool IsMonthReward(int internal_id) {
        return IsMonthOldReward(internal_id)
            || IsMonth1Reward(internal_id)
            || IsMonth2Reward(internal_id)
            || IsMonth3Reward(internal_id);
    }
    
    public bool IsSeasonReward(int internal_id) {
        return IsSeason1Reward(internal_id)
            || IsSeason2Reward(internal_id)
            || IsSeason3Reward(internal_id);
    }
    
    public bool IsHalfYearReward(int internal_id) {
        return IsHalfYear1Reward(internal_id)
            || IsHalfYear2Reward(internal_id)
            || IsHalfYear3Reward(internal_id);
    }
    
    public bool IsMonthOldReward(int internal_id) {
        return internal_id == 201000;
    }
    
    public bool IsMonth1Reward(int internal_id) {
        return internal_id == 201010;
    }
    
    public bool IsMonth2Reward(int internal_id) {
        return internal_id == 201011;
    }
    
    public bool IsMonth3Reward(int internal_id) {
        return internal_id == 201012;
    }
    
    public bool IsSeason1Reward(int internal_id) {
        return internal_id == 202010;
    }
    
    public bool IsSeason2Reward(int internal_id) {
        return internal_id == 202011;
    }
    
    public bool IsSeason3Reward(int internal_id) {
        return internal_id == 202012;
    }
    
    public bool IsHalfYear1Reward(int internal_id) {
        return internal_id == 203010;
    }
    
    public bool IsHalfYear2Reward(int internal_id) {
        return internal_id == 203011;
    }
    
    public bool IsHalfYear3Reward(int internal_id) {
        return internal_id == 203012;
    }
    
    /// <summary>
    /// The ids tested are all distinct, so at most one branch can match and the order does not
    /// change the result. For example, 202011 fails the four month checks and Season1, then returns
    /// Season2.
    /// </summary>
    public TaskCategory GetTaskCategoryById(int internal_id) {
        if(IsMonthOldReward(internal_id)) {
            return TaskCategory.Month;
        } else if(IsMonth1Reward(internal_id)) {
            return TaskCategory.Month1;
        }  else if(IsMonth2Reward(internal_id)) {
            return TaskCategory.Month2;
        } else if(IsMonth3Reward(internal_id)) {
            return TaskCategory.Month3;
        }
        
        if(IsSeason1Reward(internal_id)) {
            return TaskCategory.Season1;
        } else if(IsSeason2Reward(internal_id)) {
            return TaskCategory.Season2;
        } else if(IsSeason3Reward(internal_id)) {
            return TaskCategory.Season3;
        }
        
        if(IsHalfYear1Reward(internal_id)) {
            return TaskCategory.HalfYear1;
        } else if(IsHalfYear2Reward(internal_id)) {
            return TaskCategory.HalfYear2;
        } else if(IsHalfYear3Reward(internal_id)) {
            return TaskCategory.HalfYear3;
        }
        
        // Any id outside the ten time-card ids, including product ids like the stamina or
        // expedition ones, falls through to Unknown.
        return TaskCategory.Unknown;
    }
}
