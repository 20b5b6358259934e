/*
 * Static subreport support shared by the designer and the print path. It holds the DAO factory
 * used for template lookups, set by ManagerWydrukow, and a cache that maps each template id to a
 * generated type. For an uncached id, it uses CodeDOM to generate an empty class derived from
 * Podraport, compiles it into a temporary assembly and caches the type. Each request then creates
 * an instance of that type and loads the template layout into it, so each template gets its own
 * subreport type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.CodeDom;
using System.CodeDom.Compiler;
using Forest.Obiekty;
using System.IO;
using Microsoft.CSharp;
using DevExpress.XtraReports.UI;
using Forest.Wydruki.BazaDanych;

namespace SOS.Forms.EdytorWydrukow {
  public static class ManagerRaportow
  {
    /// <summary>
    /// Lives for the whole process: a type compiled for a template id is reused for every later
    /// subreport of that template.
    /// </summary>
    private static readonly Dictionary<int, Type> slownikKlas;
    private static IFabrykaDaoWydrukow fabrykaDaoWydrukow;
    

    public static IFabrykaDaoWydrukow FabrykaDaoWydrukow
    {
      get { return ManagerRaportow.fabrykaDaoWydrukow; }
      set { ManagerRaportow.fabrykaDaoWydrukow = value; }
    }

    static ManagerRaportow() {
      slownikKlas = new Dictionary<int, Type>();
      // The handler is registered once, when the class is first used.
      AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
    }

    /// <summary>
    /// Funkcja wymagana ze względu na problem z odczytem referencji zawartych w nienazwanych assemblies 
    /// tworzonych przez CodeDOM.
    /// Metoda zwraca null, jeżeli nie rozpozna pewnej referencji.
    /// </summary>
    private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args) {
      // It returns null for every request, so this handler never supplies an assembly itself.
      return null;
    }

    /// <summary>
    /// Tworzy obiekt odpowiadający podraportowi
    /// </summary>
    internal static Podraport ZwrocPodraport(SzablonWydruku szablon) {
      // The layout is read from szablon.Dane on every call, so a changed template is still loaded,
      // even into a type cached earlier.
      Podraport podraport = (Podraport) Activator.CreateInstance(ZwrocKlasePodraportu(szablon));
      using (MemoryStream stream = new MemoryStream(szablon.Dane)) {
        podraport.LoadLayout(stream);
      }
      // The source stored in the layout is cleared. Podraport.BeforeReportPrint then takes the
      // master report's DataSource instead.
      podraport.DataSource = null;
      return podraport;
    }

    /// <summary>
    /// Zwraca klasę podraportu dla szablonu, budując ją przy pierwszym użyciu
    /// </summary>
    private static Type ZwrocKlasePodraportu(SzablonWydruku szablon) {
      // Keyed by szablon.Id.Value, so the template must carry an id. The compile step runs only on
      // the first request for each id.
      if (!slownikKlas.ContainsKey(szablon.Id.Value))
      {
        slownikKlas[szablon.Id.Value] = BudujKlasePodraportu(szablon);
      }
      return slownikKlas[szablon.Id.Value];
    }

    private static Type BudujKlasePodraportu(SzablonWydruku szablon) {
      //generuje drzewo kodu klasy podraportu
      CodeCompileUnit compileUnit = new CodeCompileUnit();
      CodeNamespace myNamespace = new CodeNamespace("KlasaPodraportow");
      myNamespace.Imports.Add(new CodeNamespaceImport("System"));

      // For example, template id 7 gives class Podraport7 in namespace KlasaPodraportow, and the
      // same name is used to fetch the compiled type.
      string klasaPodraportuNazwa = string.Format("Podraport{0}", szablon.Id.Value);

      CodeTypeDeclaration myClass = new CodeTypeDeclaration(klasaPodraportuNazwa);
      myClass.BaseTypes.Add(typeof(Podraport).FullName);
      myNamespace.Types.Add(myClass);
      compileUnit.Namespaces.Add(myNamespace);
      
      //dodaj referencje do wskazanych assembly
      string[] referenced = new string[] {
        Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DevExpress.XtraReports.v8.3.dll"),
				"System.dll",
        "System.Drawing.dll",
        Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DevExpress.XtraPrinting.v8.3.dll"),

        Assembly.GetExecutingAssembly().Location        
      };

      // Podraport's base types live in the DevExpress assemblies taken from the application
      // directory, and Podraport itself lives in the executing assembly, so all of them are
      // referenced.
      compileUnit.ReferencedAssemblies.AddRange(referenced);

      //przetłumacz drzewo na kod języka wybranego dostawcy kompilatora
      CSharpCodeProvider cs = new CSharpCodeProvider();

      CodeGeneratorOptions options = new CodeGeneratorOptions();
			StringWriter stw = new StringWriter();

			cs.GenerateCodeFromCompileUnit(compileUnit, stw, options);
      stw.Flush();

      CompilerParameters cParams = new CompilerParameters();
      // A fresh temporary file name per compile, so each template's assembly gets its own file.
      cParams.OutputAssembly = Path.GetTempFileName();
      
      cParams.GenerateInMemory = false;
      cParams.GenerateExecutable = false;
      cParams.IncludeDebugInformation = false;
      cParams.TempFiles.KeepFiles = false;
      
      // The compiler receives the same reference list as the code tree.
      cParams.ReferencedAssemblies.AddRange(referenced);
      
      //kompilacja
      CompilerResults cr = cs.CompileAssemblyFromSource(cParams, stw.ToString());

      //zwroc klasę
      return cr.CompiledAssembly.GetType(string.Format("{0}.{1}", "KlasaPodraportow", klasaPodraportuNazwa));
    }

    /// <summary>
    /// Zwraca listę szablonów graficznych dostępnych do wydruku, które mogą byc wykorzystane jako podraporty
    /// </summary>
    internal static IEnumerable<SzablonWydruku> ZwrocGraficzneSzablonyWydruku() {
      // All three lookups go through fabrykaDaoWydrukow, which must be assigned first, as
      // ManagerWydrukow does before printing.
      return fabrykaDaoWydrukow.SzablonWydrukuDAO.ZwrocSzablonyWydruku();
    }

    internal static SzablonWydruku ZwrocSzablonWydrukuPoId(int idSzablonu) {
      return fabrykaDaoWydrukow.SzablonWydrukuDAO.ZwrocSzablonWydrukuPoId(idSzablonu);
    }


    internal static SzablonWydruku ZwrocSzablonWydrukuPoNazwie(string subReportName) {
      return fabrykaDaoWydrukow.SzablonWydrukuDAO.ZwrocSzablonWydrukuPoNazwie(subReportName);
    }

  }
}
