/*
 * Describes one game card: identity, rank, level, fighting stats, evolution data and draw flags.
 * Rank helpers turn the numeric rank into a letter grade. Level helpers map experience to a level
 * through a curve set by expType and maxLevel. The init helpers derive HP and attack from level by
 * linear interpolation between start and max values. Clone and Clone(other) copy every settable
 * property, so both must change when a field is added.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

[Serializable()]
public class Character
{
	private int characterId;
	private CardType type;
	private ModelType modelType;
	private string name = string.Empty;
	private string materialName = string.Empty;
	private string thumbnail = string.Empty;
    private AttackType attackType;
	private int rank;
    /// <summary>
    /// Level and maxLevel both start at 1, so CouldLevelup is false until MaxLevel is raised.
    /// </summary>
    private int level = 1; 
    private int maxLevel = 1;
    private int cost;
	private int startAttack;
	private int maxAttack;
	private int attack;
	private int currentHp;
	private int hp;
	private int startHP;
	private int maxHp;
	private int answerSkill;
	private int specialSkill;
	private int price;
	private int evolutionCost;
	private int evolutionTo;
    /// <summary>
    /// A new card starts with eight zeroed evolution item slots.
    /// </summary>
    private int[] evolutionItem = new int[8];
	private int evolutionStage;
	private int evolutionPotential;
	private int specialExp = 6;
	private bool groupAttack;

	private int dropCard;
    private float dropRate = 0;
    private int posIndex = 0;
	private int feedExp = 0;
	private int rating = 0;
	private int expType = 0;

	private bool friendPointDraw = false;
	private bool diamondDraw = false;
	private bool bigDraw = false;

	public Character()
	{
	}

	public int CharacterId {
		get {
			return characterId;
		}
		set {
			characterId = value;
		}
	}

	public string Name {
		get {
			return name;
		}
		set {
			name = value;
		}
	}

	public string MaterialName {
		get {
			return materialName;
		}
		set {
			materialName = value;
		}
	}

	public string Thumbnail {
		get {
			return thumbnail;
		}
		set {
			thumbnail = value;
		}
	}

	public CardType Type {
		get {
			return type;
		}
		set {
			type = value;
		}
	}

	public ModelType ModelType {
		get {
			return this.modelType;
		}
		set {
			this.modelType = value;
		}
	}

	public int Rank {
		get {
			return rank;
		}
		set {
			rank = value;
		}
	}
	
	public int Cost {
		get {
			return cost;
		}
		set {
			cost = value;
		}
	}

	public int Level {
		get {
			return level;
		}
		set {
			level = value;
		}
	}

	public int MaxLevel {
		get {
			return maxLevel;
		}
		set {
			maxLevel = value;
		}
	}

	public bool CouldLevelup()
	{
		// A card can level up only while it is strictly below its max level.
		return level < maxLevel;
	}

	public int StartAttack {
		get {
			return startAttack;
		}
		set {
			startAttack = value;
		}
	}
	public int MaxAttack {
		get {
			return maxAttack;
		}
		set {
			maxAttack = value;
		}
	}
	public int Attack {
		get {
			return attack;
		}
		set {
			attack = value;
		}
	}
	public int CurrentHP {
		get {
			return currentHp;
		}
		set {
			currentHp = value;
		}
	}
	public int HP {
		get {
			return hp;
		}
		set {
			hp = value;
		}
	}
	public int StartHP {
		get {
			return startHP;
		}
		set {
			startHP = value;
		}
	}
	public int MaxHP {
		get {
			return maxHp;
		}
		set {
			maxHp = value;
		}
	}

	public float RatioHP
	{
		get {
			// HP is the full HP, so 30 current of 120 gives 0.25; an HP of 0 returns 0 instead of
			// dividing by zero.
			if( HP != 0 )
			{
				return (float)CurrentHP / (float)HP;
			}
			return 0.0f;
		}
	}

	public int AnswerSkill {
		get {
			return answerSkill;
		}
		set {
			answerSkill = value;
		}
	}

	public int SpecialSkill {
		get {
			return specialSkill;
		}
		set {
			specialSkill = value;
		}
	}
	public int Price {
		get {
			return price;
		}
		set {
			price = value;
		}
	}

	public int PriceOnSell()
	{
		// Sale price grows with level: price 100 at level 5 sells for 500.
		return price * level;
	}

	public int EvolutionCost {
		get {
			return evolutionCost;
		}
		set {
			evolutionCost = value;
		}
	}

	public int EvolutionTo {
		get {
			return evolutionTo;
		}
		set {
			evolutionTo = value;
		}
	}

	public int[] EvolutionItem {
		get {
			return this.evolutionItem;
		}
		set {
			this.evolutionItem = value;
		}
	}

	public int EvolutionStage {
		get {
			return this.evolutionStage;
		}
		set {
			this.evolutionStage = value;
		}
	}
	public int EvolutionPotential {
		get {
			return this.evolutionPotential;
		}
		set {
			this.evolutionPotential = value;
		}
	}

	public bool CouldEvoluted()
	{
		// Any difference between potential and stage allows evolution, whichever of the two is
		// larger.
		return ! (this.evolutionPotential == this.evolutionStage);
	}

	public bool GroupAttack
    {
		get { return this.groupAttack; }
		set { this.groupAttack = value; }
	}

    public int DropCard
    {
        get { return this.dropCard; }
        set { this.dropCard = value; }
    }

    public float DropRate
    {
        get { return this.dropRate; }
        set { this.dropRate = value; }
    }

	public int PosIndex
    {
        get { return this.posIndex; }
        set { this.posIndex = value; }
    }

	public int SpecialExp
	{
        get { return this.specialExp; }
        set { this.specialExp = value; }
    }

	public AttackType AttackType
    {
		get { return attackType; }
		set { attackType = value; }
	}

    public int FeedExp
    {
        get { return this.feedExp; }
        set { this.feedExp = value; }
    }

    public int GetFeedPoint()
    {
        return this.feedExp * this.level;
    }
	
	public int Rating
	{
		get{
			// Integer division truncates each part: hp 125 and attack 42 give 12 + 8 = 20.
			return hp / 10 + attack / 5 ;
		}
	}

	public int ExpType
	{
        get { return this.expType; }
        set { this.expType = value; }
    }

	public bool FriendPointDraw
	{
		get { return this.friendPointDraw; }
		set { this.friendPointDraw = value; }
	}

	public bool DiamondDraw
	{
		get { return this.diamondDraw; }
		set { this.diamondDraw = value; }
	}

	public bool BigDraw
	{
		get { return this.bigDraw; }
		set { this.bigDraw = value; }
	}

	#region fight

	public void UnderAttack(int damage)
	{
		// Damage is subtracted and then CurrentHP is clamped to the range 0 to HP, so negative
		// damage heals but never above full.
		CurrentHP -= damage;
		if( CurrentHP < 0 )
		{
			CurrentHP = 0;
		}else if( CurrentHP > HP )
		{
			CurrentHP = HP;
		}
	}
	#endregion
	#region rank functions

	public string GetRankAdd()
	{
		// Gives the letter without the plus: ranks 1-2 are C, 3-4 B, 5-6 A, 7 S, and any other
		// rank is empty.
		if( Rank == 1 || Rank == 2 ) { return "C"; }
		if( Rank == 3 || Rank == 4 ) { return "B"; }
		if( Rank == 5 || Rank == 6 ) { return "A"; }
		if( Rank == 7 ) { return "S"; }
		return string.Empty;
	}

    static public string GetRankString(int rank_)
	{
		// Odd ranks give a plain letter and even ranks add "+"; ranks outside 1-7 give an empty
		// string.
		if( rank_ == 1 ) { return "C"; }
		if( rank_ == 2 ) { return "C+"; }
		if( rank_ == 3 ) { return "B"; }
		if( rank_ == 4 ) { return "B+"; }
		if( rank_ == 5 ) { return "A"; }
		if( rank_ == 6 ) { return "A+"; }
		if( rank_ == 7 ) { return "S"; }
		return string.Empty;
    }

    public string GetRankString()
    {
        return GetRankString(Rank);
    }

    public string GetRankPlus()
	{
		// Any even rank gets "+", including ranks such as 0 or 8, which have no letter.
		if( Rank % 2 == 0 ) { return "+"; }
		return string.Empty;
	}
	#endregion

	#region Cloning
	public Character Clone()
	{
		Character p = new Character();
		p.CharacterId = this.CharacterId;
		p.AnswerSkill = this.AnswerSkill;
		p.StartAttack  = this.StartAttack;
		p.Cost = this.Cost;
		p.Attack = this.Attack;
		p.CurrentHP = this.CurrentHP;
		p.EvolutionCost = this.EvolutionCost;
		// The array reference is copied, so both cards share one evolution item array.
		p.EvolutionItem = this.EvolutionItem;
		p.HP = this.HP;
		p.Level = this.Level;
		p.MaterialName  = this.MaterialName;
		p.MaxAttack = this.MaxAttack;
		p.MaxHP = this.MaxHP;
		p.MaxLevel = this.MaxLevel;
		p.ModelType = this.ModelType;
		p.Name = this.Name;
		p.PosIndex = this.PosIndex;
		p.Price = this.Price;
		p.Rank = this.Rank;
		p.SpecialSkill = this.SpecialSkill;
		p.StartHP = this.StartHP;
		p.Thumbnail = this.Thumbnail;
		p.Type = this.Type;
		p.AttackType = this.AttackType;
		p.SpecialExp = this.SpecialExp;
		p.EvolutionPotential = this.EvolutionPotential;
		p.EvolutionStage = this.EvolutionStage;
		p.EvolutionTo = this.EvolutionTo;
        p.DropCard = this.DropCard;
        p.DropRate = this.DropRate;
		p.GroupAttack = this.GroupAttack;
		p.FeedExp = this.FeedExp;
		p.DiamondDraw = this.DiamondDraw;
		p.FriendPointDraw = this.FriendPointDraw;
		p.BigDraw = this.bigDraw;
		p.ExpType = this.expType;
		return p;
	}
	
	public void Clone( Character other )
	{
		this.CharacterId = other.CharacterId;
		this.AnswerSkill = other.AnswerSkill;
		this.StartAttack = other.StartAttack;
		this.Cost = other.Cost;
		this.Attack = other.Attack;
		this.CurrentHP = other.CurrentHP;
		this.EvolutionCost = other.EvolutionCost;
		// As in Clone(), the evolution item array is shared with other rather than copied.
		this.EvolutionItem = other.EvolutionItem;
		this.HP = other.HP;
		this.Level = other.Level;
		this.MaterialName = other.MaterialName;
		this.MaxAttack = other.MaxAttack;
		this.MaxHP = other.MaxHP;
		this.MaxLevel = other.MaxLevel;
		this.ModelType = other.ModelType;
		this.Name = other.Name;
		this.PosIndex = other.PosIndex;
		this.Price = other.Price;
		this.Rank = other.Rank;
		this.SpecialSkill = other.SpecialSkill;
		this.StartHP = other.StartHP;
		this.Thumbnail = other.Thumbnail;
		this.Type = other.Type;
		this.AttackType = other.AttackType;
		this.SpecialExp = other.SpecialExp;
		this.EvolutionPotential = other.EvolutionPotential;
		this.EvolutionStage = other.EvolutionStage;
		this.EvolutionTo = other.EvolutionTo;
        this.DropCard = other.DropCard;
        this.DropRate = other.DropRate;
		this.GroupAttack = other.GroupAttack;
		this.FeedExp = other.FeedExp;
		this.DiamondDraw = other.DiamondDraw;
		this.FriendPointDraw = other.FriendPointDraw;
		this.BigDraw = other.BigDraw;
		this.ExpType = other.ExpType;
	}

	#endregion 

	#region level exp
    public int CalcLevel( int exp)
    {
        // Thresholds are checked from level 1 up; the first one above exp gives the level below
        // it, and an exact match gives that level. With expType 1, level 49 needs 1679 and level
        // 50 needs 1767, so exp 1700 returns 49.
        for( double lvl = 1; lvl <= this.maxLevel; ++lvl )
        {
            double lvl_exp = GetLevelExp( lvl );
            if( exp < lvl_exp )
            {
                return (int)lvl - 1;
            }
            else if( exp == lvl_exp )
            {
                return (int)lvl;
            }

            // else next loop and compare.
        }
        // Exp at or above every threshold up to maxLevel gives maxLevel.
        return this.maxLevel;
    }

	public int GetLevelExp( double level )
	{
		// Levels above MaxLevel use the MaxLevel threshold.
		if( level > this.MaxLevel )
		{
			level = this.MaxLevel;
		}
        // Required exp rises as ((level-1)/98)^2.5 scaled by expType*10000 and is truncated: level
        // 1 needs 0; with expType 1, level 50 needs 1767 and level 99 needs 10000.
        double level_exp = this.expType * 10000 * System.Math.Pow( (level - 1) / 98, 2.5f );
        return (int)level_exp;
	}

    /// <summary>
    /// 计算进度比例。
    /// (EXP - CurrentLEVELRequiredEXP) / (NextLEVELRequiredEXP-CurrentLEVELRequiredEXP)
    /// </summary>
    /// <param name="exp"></param>
    /// <returns></returns>
    public float NextLevelProgress(int exp)
    {
        int lvl = CalcLevel(exp);
        int lvl_exp = GetLevelExp(lvl);
        int next_exp = lvl_exp;
        // At max level, next_exp stays equal to lvl_exp, so the method returns 1.
        if (lvl < this.MaxLevel)
        {
            next_exp = GetLevelExp(lvl + 1);
        }
        if (next_exp == lvl_exp)
        {
            return 1.0f;
        }
        // With expType 1 and exp 1700, this is (1700-1679)/(1767-1679), about 0.24.
        float result = (exp - lvl_exp)*1.0f / (next_exp - lvl_exp)*1.0f;
        return result;
    }

    /// <summary>
    /// 满级还需要多少经验
    /// </summary>
    /// <param name="currentExp"></param>
    /// <returns></returns>
    public int GetFullLevelExp( int currentExp )
    {
        int maxbook_exp = GetLevelExp( maxLevel );
        // Exp at or past the max-level threshold returns 0, never a negative number.
        int diff_lexp = Math.Max( maxbook_exp - currentExp, 0 );
        return diff_lexp;
    }

	#endregion

	#region init value
    /// <summary>
    /// 初始化血量 目前只用于初始游戏角色的数值
    /// </summary>
    /// <param name="factor"></param>
	public void CalcHp( float factor )
	{
        // Scaling truncates: factor 0.5 turns HP 101 into 50.
        CurrentHP = (int)(CurrentHP * factor);
        HP = (int)(HP * factor);
	}

    /// <summary>
    /// 初始化攻击 目前只用于初始游戏角色的数值
    /// </summary>
    /// <param name="factor"></param>
    public void CalcAttack( float factor)
    {
        Attack = (int)(Attack * factor);
    }

	/// <summary>
	/// level up 升级的时候调用
	/// </summary>
	public void InitHp()
	{
        // The step is (MaxHP-StartHP)/MaxLevel in integer division before it is multiplied. Start
        // 100, max 1090 and MaxLevel 99 give a step of 10, so level 5 has 140. A MaxLevel of 0
        // throws DivideByZeroException.
        CurrentHP = StartHP + (MaxHP - StartHP) / MaxLevel * (level - 1);
        HP = CurrentHP;
	}

    /// <summary>
    /// level up 角色升级的时候调用,重要角色计算数值
    /// </summary>
    public void InitAttack()
	{
        // Uses the same truncated step as InitHp, applied to attack.
        Attack = StartAttack + ((MaxAttack - StartAttack) / MaxLevel) * (level - 1);
	}

	public void RecalcFightingProperty()
	{
        // Both steps read level, so Level must be set before this is called; CurrentHP is refilled
        // to full.
        InitHp();
        InitAttack();
    }

	
	#endregion 
}
