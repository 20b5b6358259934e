/*
 * Converts between a List<decimal> of nominal values and one semicolon-separated string. ConvertTo
 * joins the values with "; ", and ConvertFrom splits on ';' and parses each piece. Both ignore the
 * culture argument and use the current culture's number format.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Text;

namespace Forest.Obiekty
{
	/// <summary>
	/// Klasa służąca do konwersji listy wartości nominalnych do postaci tekstowej
	/// </summary>
	public class NominalyConverter : TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(List<decimal>))
			{
				return true;
			}
			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if ((destinationType == typeof(string)) && (value is List<decimal>))
			{
				List<decimal> lista = (List<decimal>)value;
				StringBuilder tekst = new StringBuilder();
				// Under a culture using '.', the values 10, 20.5 and 50 give "10; 20.5; 50", and
				// an empty list gives an empty string.
				for (int w = 0; w < lista.Count; w++)
				{
					tekst.Append(lista[w].ToString());
					if (w < lista.Count - 1)
					{
						tekst.Append("; ");
					}
				}

				return tekst.ToString();
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
			{
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			if (value is string)
			{
				try
				{
					// " 10; 20.5 " trims and splits into "10" and " 20.5", and each piece is
					// trimmed again. An empty string or a trailing ';' leaves an empty piece whose
					// parse fails.
					string[] wartosci = ((string)value).Trim().Split(';');
					List<decimal> lista = new List<decimal>();
					for (int w = 0; w < wartosci.Length; w++)
					{
						lista.Add(decimal.Parse(wartosci[w].Trim()));
					}
					return lista;
				}
				catch
				{
					// Any failure in the block, whether a bad piece or an overflow, becomes this
					// single message, and the inner exception is not kept.
					throw new ArgumentException("Poszczególne wartości nominałów powinny być oddzielone średnikami.");
				}
			}
			return base.ConvertFrom(context, culture, value);
		}
	}
}
