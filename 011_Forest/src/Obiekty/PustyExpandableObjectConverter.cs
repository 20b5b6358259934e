using System;
using System.ComponentModel;
using System.Globalization;

namespace Forest.Obiekty
{
  /// <summary>
  /// Klasa, która dziedziczy po standardowym ExpandableObject, lecz nie zmienia wyświetlanej wartości
  /// w środowisku do projektowania.
  /// </summary>
  public class PustyExpandableObjectConverter : ExpandableObjectConverter
  {
    /// <summary>
    /// Always returns an empty string, whatever the type requested. The expanded object shows no
    /// summary text, while its properties stay expandable.
    /// </summary>
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      return String.Empty;
    }
  }
}
