/*
 * Represents a playing card as a suit and a numeric value, plus mutable per-play state: who played
 * it, whether it is turned, signalling lists and debug fields. Cards sort by suit first and then
 * by value. Equality and hashing use only suit and value, so two cards with different play state
 * count as equal. Several methods render the card as text. getPBNName also turns negative or zero
 * values in clubs and diamonds into status markers instead of ranks.
 */
using System;
using System.Collections.Generic;
namespace ZentaRa.Model
{
	public class Card:IComparable
	{
		private int _value;
		private Suit suit;
		private Position playedBy;
		private int equivalentBo;
		private bool turned;
		/// <summary>
		/// Signalling lists keyed by position. Every constructor creates this empty, and
		/// getFullSignals falls back to signal when a position has no entries.
		/// </summary>
		private Dictionary <Position,List<Signalling> > signalsPerUser; 
		private List<Signalling> signal;
		private Suit signallingSuit;
		private bool likeSuit;
		private bool evenSuit;
		private SignCardPlay firstSign;
		
		private string debugMessage;
		private int iterationNum;
		private bool sameAsBest;
		private string bestCard;
		
		
		public Card (Suit suit, int value, bool turned)
		{
			this._value=value;
			this.suit=suit;
			this.turned=turned;
			this.signalsPerUser= new Dictionary <Position,List<Signalling> >();
		
		}
		
		/// <summary>
		/// Defaults turned to true.
		/// </summary>
		public Card (Suit suit, int value):this(suit,value,true)
		{
			
		
		}
		
		/// <summary>
		/// equivalentBo has no setter, so only this constructor sets it. Cards built by the other
		/// constructors keep 0.
		/// </summary>
		public Card (Suit suit, int value, int equivalentBo):this(suit,value)
		{
			this.equivalentBo=equivalentBo;
		
		}
		public string message{
			get {
				return debugMessage;
			}
			set {
				debugMessage = value;
			}
		}
		public int IterationNum{
			get{ 
				return iterationNum;
			}
			set{
				iterationNum = value;
			}
		}
		public bool SameAsBest{
			get{
				return sameAsBest;
			}
			set{
				sameAsBest = value;
			}
		}
		public string BestCard{
			get{
				return bestCard;
			}
			set{
				bestCard = value;
			}
		}
		public int Value {
			get {
				return _value;
			}
			set {
				_value = value;
			}
		}
		public Suit Suit {
			get {
				return suit;
			}
			set {
				suit = value;
			}
		}
		public Position PlayedBy {
			get {
				return playedBy;
			}
			set {
				playedBy = value;
			}
		}
		public int EquivalentBo {
			get {
				return equivalentBo;
			}
		}
		public bool Turned {
			get {
				return turned;
			}
			set {
				turned = value;
			}
		}
		
		public Dictionary <Position,List<Signalling> > SignalsPerUser {
			get {
				return signalsPerUser;
			}
			set {
				signalsPerUser = value;
			}
		}
		
		public List<Signalling> Signal {
			get {
				return signal;
			}
			set {
				signal = value;
			}
		}
		
		
		/// <summary>
		/// Returns the list for pos only when it exists and is non-empty, otherwise the shared
		/// signal list. No constructor sets signal, so the result can be null.
		/// </summary>
		public List <Signalling > getFullSignals(Position pos)
		{
			if (this.signalsPerUser!=null && this.signalsPerUser.ContainsKey(pos) && this.signalsPerUser[pos].Count!=0)
				return this.signalsPerUser[pos];
			else
				return this.signal;
		}
		
		public bool LikeSuit {
			get {
				return likeSuit;
			}
			set {
				likeSuit = value;
			}
		}
		
		public bool EvenSuit {
			get {
				return evenSuit;
			}
			set {
				evenSuit = value;
			}
		}
		
		
		public SignCardPlay FirstSign{
			get {
				return firstSign;
			}
			set {
				firstSign = value;
			}
		}
		
		
		public Suit SignallingLikeSuit {
			get {
				return signallingSuit;
			}
			set {
				signallingSuit = value;
			}
		}
		
		/// <summary>
		/// MemberwiseClone copies field references, so the copy shares the signalsPerUser
		/// dictionary and the signal list with this card. Edits to those lists show in both cards.
		/// </summary>
		public Card nullShallowCopy()
		{
			Card card = (Card) MemberwiseClone();
		
			return card;
		}
		
		/// <summary>
		/// A null argument sorts after this card. Otherwise the suit enum order decides, and value
		/// only breaks ties within the same suit.
		/// </summary>
		public int CompareTo(Object obj)
		{
			if (obj == null) return 1;
			Card c = obj as Card;
			if (this.suit.CompareTo(c.suit)==0)
				return this._value.CompareTo(c.Value);
			else
				return this.suit.CompareTo(c.suit);
		}
		
		//converts the value of a card to string, in format 02S,03H,12D,14C
		public string getName()
		{
			// Pads only values from 1 to 9: value 2 in spades gives "02S", while 12 in diamonds
			// gives "12D". Zero and negative values get no leading zero.
			if (this._value<10 && this._value>0)
				return "0"+this._value+suit.ToString();
			else
				return this._value+suit.ToString();
		}
		//converts the value of a card to string, in format  2S, 3H,12D,14C
		public string getNameNoZero()
		{
			// Any value below 10, including zero and negatives, gets a leading space, so 0 gives "
			// 0" followed by the suit.
			if (this._value<10)
				return " "+this._value+suit.ToString();
			else
				return this._value+suit.ToString();
		}
		
		//converts the value of a card to string, with spade, heart,diamond and club symbols, like A♠, 9♥, Q♦ 
		public string getNameSymbol()
		{
			string retSuit=string.Empty;
			string retValue=string.Empty;
			switch(suit)
			{
				case Suit.S: retSuit="♠"; break;
				case Suit.H: retSuit="♥"; break;
				case Suit.D: retSuit="♦"; break;
				case Suit.C: retSuit="♣"; break;		
			}
			switch(_value)
			{
				case 10: retValue="T"; break;
				case 11: retValue="J"; break;
				case 12: retValue="Q"; break;
				case 13: retValue="K"; break;
				case 14: retValue="A"; break;
				default: retValue=this._value.ToString();break;
			}
			return retValue+retSuit;
		}
		
		//converts the value of a card to string, in Bo format HA, D3, C2, ST, HJ 
		public string getPBNName()
		{
			string retValue=string.Empty;
			// Negative club values are markers, not ranks. An unlisted one such as -1 prints only
			// the number, "-1".
			if (this._value<0 && this.suit==Suit.C)
			{
				switch (this._value)
				{
					case -2:
						retValue="REFUSED";
						break;
					case -3:
						retValue="ACLAIM_EW";
						break;
					case -4:
						retValue="ACLAIM_NS";
						break;
					case -5:
						retValue="SURRENDER";
						break;
					default:
						retValue=this._value.ToString();
						break;
				}
				return retValue;
			}
			// A negative diamond value carries a count, so -3 gives "ACCEPTED_3".
			if (this._value<0 && this.suit==Suit.D)
			{
				return "ACCEPTED_"+Math.Abs(this._value);
			}
			if (this._value==0 && this.suit==Suit.D)
			{
				return "ACCEPTED";
			}
			
			switch (this._value)
			{
				case 10: retValue="T"; break;
				case 11: retValue="J"; break;
				case 12: retValue="Q"; break;
				case 13: retValue="K"; break;
				case 14: retValue="A"; break;
				default:retValue=this._value.ToString();break;
			}
			
			// The suit comes first here, so the queen of hearts gives "HQ", the reverse of
			// getName's order.
			return this.suit.ToString()+retValue; 
		}
		
		public bool isSmallCard()
		{
			// The split falls at 9: ranks 2 to 9 are small, and 10 and above are high.
			return Value<=9;
		}
		
		public bool isHighCard()
		{
			return Value>9;
		}
		
		/// <summary>
		/// Ignores PlayedBy, Turned and signalling state, which matches GetHashCode using only
		/// value and suit.
		/// </summary>
		public override bool Equals (object obj)
		{
			if (obj == null) return false;
			Card card = obj as Card;
			if (card == null) return false;
			return ((card.Value==this.Value) && (card.Suit==this.Suit));
		}
	
		public override int GetHashCode ()
		{
			// Each suit gets a block of NUMSUITCARDS codes, and rank 2 maps to the start of its
			// block. For example, value 2 in the suit whose enum value is 0 gives 0.
			return this._value-2+(int)suit*BridgeConstants.NUMSUITCARDS;
		}
		
		public override string ToString ()
		{
			string highCards;
			
			highCards=this.getName();
			
			return highCards;
			
			
		}
	}
}
