/*
 * Describes how a unit symbol from an external system maps to a unit name in this program, with
 * attributes shaping how a property grid shows each value. SymbolForest is edited through a closed
 * drop-down that JednostkaMiaryConverter builds from the string list filled by
 * UstawListeJednostek.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Forest.Obiekty
{
	[global::System.Serializable]
	public class MapowanieJednostkiMiary : ICloneable
	{
    public List<string> m_listaJednostek;
    
    private string m_symbolGT;
    [DefaultValue(null)]
    [DisplayName("Symbol jednostki w systemie zewnętrznym:")]
    public string SymbolGT
    {
      get { return m_symbolGT; }
      set { m_symbolGT = value; }
    }

    private string m_symbolForest;
    [TypeConverter(typeof(JednostkaMiaryConverter))]
    [DefaultValue(null)]
    [DisplayName("Nazwa jednostki w ForeST:")]
    public string SymbolForest
    {
      get { return m_symbolForest; }
      set { m_symbolForest = value; }
    }

    private string m_nazwaSystemu;
    [DefaultValue(null)]
    [DisplayName("Nazwa systemu zewnętrznego:")]
    public string NazwaSystemu
    {
      get { return m_nazwaSystemu; }
      set { m_nazwaSystemu = value; }
    }


    public MapowanieJednostkiMiary() { }

    public MapowanieJednostkiMiary(string symbolGT, string symbolForest, string nazwaSystemu)
    {
      this.m_nazwaSystemu = nazwaSystemu;
      this.m_symbolForest = symbolForest;
      this.m_symbolGT = symbolGT;
    }

    /// <summary>
    /// Rebuilds the list from scratch on each call, keeping only each unit's Jednostka text in
    /// input order; it has to run before the grid edits SymbolForest.
    /// </summary>
    public void UstawListeJednostek(List<JednostkaMiary> jednostki)
    {
      
      m_listaJednostek = new List<string>();
      foreach (JednostkaMiary jed in jednostki)
      {
        m_listaJednostek.Add(jed.Jednostka);
      }
    }

    #region ICloneable Members
    [Browsable(false)]
    public object Clone()
    {

      return null;
    }
    #endregion

  }

  public class JednostkaMiaryConverter : TypeConverter
  {
    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
      return true;
    }

    /// <summary>
    /// Together with supported standard values, this makes the grid show a closed list instead of
    /// free text.
    /// </summary>
    public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
    {
      return true;
    }

    /// <summary>
    /// Casts the edited object to MapowanieJednostkiMiary and hands over its current list, so the
    /// choices are whatever the last UstawListeJednostek call stored.
    /// </summary>
    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
      return new StandardValuesCollection(((MapowanieJednostkiMiary)context.Instance).m_listaJednostek);
    }
  }  
}
