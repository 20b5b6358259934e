using System;using System.Collections.Generic;using System.Data;using System.Drawing;using System.Linq;
using System.Reflection;using System.Text;using System.Threading.Tasks;using System.Windows.Forms;
using Common;namespace MiviNor{public partial class ForestKlawiaturaAlfanumeryczna:ForestUserControl{public delegate
void NacisnietoKlawiszDelegat(Keys klawisz);public delegate void NacisnietoKlawiszZnak(char znak);}}
