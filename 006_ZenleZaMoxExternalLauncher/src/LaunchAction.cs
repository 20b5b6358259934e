/*
 * Describes one external program to run, keeps its settings in read-only ActionBase fields, and
 * converts them to and from XML. LaunchAction and DeployAction are sealed variants that differ in
 * their XML element name; DeployAction also carries a Frequency attribute. Execute finds the
 * executable under a binaries directory and fills a ProcessStartInfo, substituting placeholders in
 * arguments, environment values and redirected input. It then starts the process, optionally
 * writes standard input and waits for exit, and maps failures to LocalDeploymentException.
 * LaunchScenario holds a named, non-empty, ordered set of LaunchAction elements and skips children
 * it cannot parse. Equality is value-based, and type names are mixed into the hash codes.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Diagnostics;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using ZenleZa.Mox.ExternalLauncher.Tools;
using System.ComponentModel;

namespace ZenleZa.Mox.ExternalLauncher
{
    /// <summary>
    /// Reprezentuje akcję zewnętrznego uruchomienia procesu.
    /// </summary>
    public abstract class ActionBase
    {
        /// <summary>
        /// Required by the constructor. Execute combines it with the binaries directory, and
        /// Path.Combine returns a rooted path unchanged.
        /// </summary>
        private readonly string _exePath;
        /// <summary>
        /// Taken relative to the binaries directory; null makes the binaries directory itself the
        /// working directory.
        /// </summary>
        private readonly string _workingDirectory;
        /// <summary>
        /// Raw argument text whose placeholders ReplaceAll substitutes at launch time.
        /// </summary>
        private readonly string _commandLineArguments;
        /// <summary>
        /// Null leaves the child's environment as inherited. Order is significant for Equals, but
        /// not for GetHashCode.
        /// </summary>
        private readonly IEnumerable<KeyValuePair<string, string>> _environmentVariables;
        /// <summary>
        /// Null or empty disables standard input redirection in Execute.
        /// </summary>
        private readonly string _redirectedInput;
        /// <summary>
        /// Milliseconds allowed for the standard input write; null means 10000.
        /// </summary>
        private readonly int? _redirectedInputWriteTimeout;
        /// <summary>
        /// Null falls back to the process's StandardInput encoding. Serialization and Equals use
        /// only its WebName.
        /// </summary>
        private readonly Encoding _redirectedInputEncoding;
        private readonly bool _waitForExit;
        /// <summary>
        /// Passed to Process.WaitForExit only when _waitForExit is true; null becomes -1, an
        /// unbounded wait.
        /// </summary>
        private readonly int? _waitForExitTimeout;
        /// <summary>
        /// Used only together with _waitForExit: a non-zero exit code then throws.
        /// </summary>
        private readonly bool _abortOnError;
        private readonly bool _useShellExecute;
        /// <summary>
        /// Decides whether a start failure with native error code 1223 throws or makes Execute
        /// return null.
        /// </summary>
        private readonly bool _abortOnUacUserCancel;
        /// <summary>
        /// Serialized and exposed, but neither Equals nor GetHashCode reads it, so actions that
        /// differ only here compare equal.
        /// </summary>
        private readonly bool _reportsProgress;

        /// <summary>
        /// Tworzy nową instancję klasy <see cref="ActionBase"/>.
        /// </summary>
        protected ActionBase(string exePath, string workingDirectory, string commandLineArguments, IEnumerable<KeyValuePair<string, string>> environmentVariables,
            string redirectedInput, int? redirectedInputWriteTimeout, Encoding redirectedInputEncoding, bool waitForExit, int? waitForExitTimeout,
            bool abortOnError, bool useShellExecute, bool abortOnUacUserCancel, bool reportsProgress)
        {
            if (exePath == null)
                throw new ArgumentNullException("exePath");

            if (environmentVariables != null)
            {
                // A pair with a null name or value is rejected here because ToXElement, Execute
                // and GetHashCode all use the key and value directly.
                if (environmentVariables.Any(kvp => kvp.Key == null || kvp.Value == null))
                    throw new ArgumentOutOfRangeException("environmentVariables");
            }

            // The sequences are stored by reference, not copied, so a deferred or later-changed
            // collection is read again on every enumeration.
            _exePath = exePath;
            _workingDirectory = workingDirectory;
            _commandLineArguments = commandLineArguments;
            _environmentVariables = environmentVariables;
            _redirectedInput = redirectedInput;
            _redirectedInputWriteTimeout = redirectedInputWriteTimeout;
            _redirectedInputEncoding = redirectedInputEncoding;
            _waitForExit = waitForExit;
            _waitForExitTimeout = waitForExitTimeout;
            _abortOnError = abortOnError;
            _useShellExecute = useShellExecute;
            _abortOnUacUserCancel = abortOnUacUserCancel;
            _reportsProgress = reportsProgress;
        }

        /// <summary>
        /// Pobiera ścieżkę do programu, który ma zostać uruchomiony.
        /// </summary>
        public string ExePath { get { return _exePath; } }

        internal string WorkingDirectory { get { return _workingDirectory; } }

        internal string CommandLineArguments { get { return _commandLineArguments; } }

        internal IEnumerable<KeyValuePair<string, string>> EnvironmentVariables { get { return _environmentVariables; } }

        internal string RedirectedInput { get { return _redirectedInput; } }

        internal int? RedirectedInputWriteTimeout { get { return _redirectedInputWriteTimeout; } }

        internal Encoding RedirectedInputEncoding { get { return _redirectedInputEncoding; } }

        internal bool WaitForExit { get { return _waitForExit; } }

        internal int? WaitForExitTimeout { get { return _waitForExitTimeout; } }

        internal bool AbortOnError { get { return _abortOnError; } }

        internal bool UseShellExecute { get { return _useShellExecute; } }

        internal bool AbortOnUacUserCancel { get { return _abortOnUacUserCancel; } }

        /// <summary>
        /// Optional values are written only when non-null, and booleans only when true. These match
        /// the defaults FromXElementCommon applies to missing attributes, so a round trip restores
        /// the same settings. For example, waitForExit false with abortOnError true gives
        /// AbortOnError="true" and no WaitForExit attribute.
        /// </summary>
        internal virtual XElement ToXElement()
        {
            var element = new XElement("ActionBase",
                new XAttribute("ExePath", _exePath));

            if (_workingDirectory != null)
                element.Add(new XAttribute("WorkingDirectory", _workingDirectory));

            if (_commandLineArguments != null)
                element.Add(new XAttribute("CommandLineArguments", _commandLineArguments));

            if (_redirectedInput != null)
                element.Add(new XAttribute("RedirectedInput", _redirectedInput));

            if (_redirectedInputWriteTimeout != null)
                element.Add(new XAttribute("RedirectedInputWriteTimeout", _redirectedInputWriteTimeout));

            if (_redirectedInputEncoding != null)
                element.Add(new XAttribute("RedirectedInputEncoding", _redirectedInputEncoding.WebName));

            if (_waitForExit)
                element.Add(new XAttribute("WaitForExit", _waitForExit));

            if (_waitForExitTimeout != null)
                element.Add(new XAttribute("WaitForExitTimeout", _waitForExitTimeout));

            if (_abortOnError)
                element.Add(new XAttribute("AbortOnError", _abortOnError));

            if (_useShellExecute)
                element.Add(new XAttribute("UseShellExecute", _useShellExecute));

            if (_abortOnUacUserCancel)
                element.Add(new XAttribute("AbortOnUacUserCancel", _abortOnUacUserCancel));

            if (_reportsProgress)
                element.Add(new XAttribute("ReportsProgress", _reportsProgress));

            // A non-null empty collection still writes an empty EnvironmentVariables element, so
            // it reads back as an empty list rather than null and stays distinct under Equals.
            if (_environmentVariables != null)
            {
                var environmentVariablesElement = new XElement("EnvironmentVariables");
                element.Add(environmentVariablesElement);
                foreach (var kvp in _environmentVariables)
                {
                    environmentVariablesElement.Add(new XElement("EnvironmentVariable",
                        new XAttribute("Name", kvp.Key),
                        new XAttribute("Value", kvp.Value)));
                }
            }

            return element;
        }

        /// <summary>
        /// Shared reader for the subclass FromXElement methods. It does not check the element name,
        /// so callers check it first. A missing ExePath throws ArgumentOutOfRangeException; every
        /// other value falls back to null or false when missing or unparsable.
        /// </summary>
        protected static void FromXElementCommon(XElement element, out string exePath, out string workingDirectory, out string commandLineArguments,
            out string redirectedInput, out int? redirectedInputWriteTimeout, out Encoding redirectedInputEncoding,
            out bool waitForExit, out int? waitForExitTimeout, out bool abortOnError, out List<KeyValuePair<string, string>> environmentVariables,
            out bool useShellExecute, out bool abortOnUacUserCancel, out bool reportsProgress)
        {
            var exePathAttribute = element.Attribute("ExePath");
            if (exePathAttribute == null)
                throw new ArgumentOutOfRangeException("element");
            exePath = exePathAttribute.Value;

            var workingDirectoryAttribute = element.Attribute("WorkingDirectory");
            workingDirectory = workingDirectoryAttribute == null ? null : workingDirectoryAttribute.Value;

            var commandLineArgumentsAttribute = element.Attribute("CommandLineArguments");
            commandLineArguments = commandLineArgumentsAttribute == null ? null : commandLineArgumentsAttribute.Value;

            var redirectedInputAttribute = element.Attribute("RedirectedInput");
            redirectedInput = redirectedInputAttribute == null ? null : redirectedInputAttribute.Value;

            var redirectedInputWriteTimeoutAttribute = element.Attribute("RedirectedInputWriteTimeout");
            redirectedInputWriteTimeout = null;
            int retult;
            // Text that is not an invariant-culture integer, such as "10s", is ignored. The
            // timeout stays null, which Execute treats as 10000 ms.
            if (redirectedInputWriteTimeoutAttribute != null && int.TryParse(redirectedInputWriteTimeoutAttribute.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out retult))
                redirectedInputWriteTimeout = retult;

            var redirectedInputEncodingAttribute = element.Attribute("RedirectedInputEncoding");
            // An unknown encoding name makes Encoding.GetEncoding throw ArgumentException, which
            // LaunchScenario.FromXElement catches to skip the whole action.
            redirectedInputEncoding = redirectedInputEncodingAttribute == null ? null : Encoding.GetEncoding(redirectedInputEncodingAttribute.Value);

            var waitForExitAttribute = element.Attribute("WaitForExit");
            waitForExit = false;
            if (waitForExitAttribute != null)
                bool.TryParse(waitForExitAttribute.Value, out waitForExit);

            var waitForExitTimeoutAttribute = element.Attribute("WaitForExitTimeout");
            waitForExitTimeout = null;
            int waitForExitTimeoutValue;
            if (waitForExitTimeoutAttribute != null && int.TryParse(waitForExitTimeoutAttribute.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out waitForExitTimeoutValue))
                waitForExitTimeout = waitForExitTimeoutValue;

            var abortOnErrorAttribute = element.Attribute("AbortOnError");
            abortOnError = false;
            if (abortOnErrorAttribute != null)
                bool.TryParse(abortOnErrorAttribute.Value, out abortOnError);

            var environmentVariablesElement = element.Element("EnvironmentVariables");
            environmentVariables = null;
            if (environmentVariablesElement != null)
            {
                environmentVariables = new List<KeyValuePair<string, string>>();
                // Entries missing Name or Value are dropped. The rest keep document order, which
                // Equals depends on.
                foreach (var variableElement in environmentVariablesElement.Elements("EnvironmentVariable"))
                {
                    var variableNameAttribute = variableElement.Attribute("Name");
                    var variableValueAttribute = variableElement.Attribute("Value");
                    if (variableNameAttribute != null && variableValueAttribute != null)
                        environmentVariables.Add(new KeyValuePair<string, string>(variableNameAttribute.Value, variableValueAttribute.Value));
                }
            }

            useShellExecute = false;
            var useShellExecuteAttribute = element.Attribute("UseShellExecute");
            if (useShellExecuteAttribute != null)
                bool.TryParse(useShellExecuteAttribute.Value, out useShellExecute);

            abortOnUacUserCancel = false;
            var abortOnUacUserCancelAttribute = element.Attribute("AbortOnUacUserCancel");
            if (abortOnUacUserCancelAttribute != null)
                bool.TryParse(abortOnUacUserCancelAttribute.Value, out abortOnUacUserCancel);

            reportsProgress = false;
            var reportsProgressAttribute = element.Attribute("ReportsProgress");
            if (reportsProgressAttribute != null)
                bool.TryParse(reportsProgressAttribute.Value, out reportsProgress);
        }

        /// <summary>
        /// Returns false for null. ReportsProgress is not part of the comparison.
        /// </summary>
        public bool Equals(ActionBase other)
        {
            if (other == null)
                return false;

            // Environment variables are compared pairwise in order, so [A=1, B=2] differs from
            // [B=2, A=1], and a null list differs from an empty one.
            return _exePath == other._exePath &&
                _workingDirectory == other._workingDirectory &&
                _commandLineArguments == other._commandLineArguments &&
                ((_environmentVariables == null && other._environmentVariables == null) ||
                (_environmentVariables != null && other._environmentVariables != null &&
                _environmentVariables.Select(kvp => Tuple.Create(kvp.Key, kvp.Value)).SequenceEqual(
                other._environmentVariables.Select(kvp => Tuple.Create(kvp.Key, kvp.Value))))) &&
                _redirectedInput == other.RedirectedInput &&
                _redirectedInputWriteTimeout == other._redirectedInputWriteTimeout &&
                ((_redirectedInputEncoding == null && other._redirectedInputEncoding == null) ||
                (_redirectedInputEncoding != null && other._redirectedInputEncoding != null &&
                _redirectedInputEncoding.WebName == other._redirectedInputEncoding.WebName)) &&
                _waitForExit == other._waitForExit &&
                _waitForExitTimeout == other._waitForExitTimeout &&
                _abortOnError == other._abortOnError &&
                _useShellExecute == other._useShellExecute &&
                _abortOnUacUserCancel == other._abortOnUacUserCancel;
        }

        /// <summary>
        /// XORs field hashes onto a constant seed. Because XOR ignores order, reordered environment
        /// variables hash alike, which is consistent with the stricter Equals. Nullable fields
        /// contribute only when set; booleans always contribute, with true hashing to 1 and false
        /// to 0.
        /// </summary>
        public override int GetHashCode()
        {
            var result = "ZenleZa.Mox.Launcher.ActionBase".GetHashCode();

            result ^= _exePath.GetHashCode();
            if (_workingDirectory != null)
                result ^= _workingDirectory.GetHashCode();
            if (_commandLineArguments != null)
                result ^= _commandLineArguments.GetHashCode();
            if (_environmentVariables != null)
            {
                foreach (var kvp in _environmentVariables)
                {
                    result ^= kvp.Key.GetHashCode();
                    result ^= kvp.Value.GetHashCode();
                }
            }
            if (_redirectedInput != null)
                result ^= _redirectedInput.GetHashCode();
            if (_redirectedInputWriteTimeout != null)
                result ^= _redirectedInputWriteTimeout.GetHashCode();
            if (_redirectedInputEncoding != null)
                result ^= _redirectedInputEncoding.WebName.GetHashCode();
            result ^= _waitForExit.GetHashCode();
            if (_waitForExitTimeout != null)
                result ^= _waitForExitTimeout.GetHashCode();
            result ^= _abortOnError.GetHashCode();
            result ^= _useShellExecute.GetHashCode();
            result ^= _abortOnUacUserCancel.GetHashCode();

            return result;
        }

        public override bool Equals(object obj)
        {
            // Any argument that is not a LaunchAction becomes null and yields false.
            return Equals((ActionBase)(obj as LaunchAction));
        }

        /// <summary>
        /// Returns the started process, or null when the start fails and either the
        /// HostedEnvironment check passes or error 1223 occurs with AbortOnUacUserCancel off.
        /// Callers must handle null. The returned process is not disposed here.
        /// </summary>
        public virtual Process Execute(string binariesDirectory, IEnumerable<KeyValuePair<string, string>> replacements = null,
            string extraArguments = null, ProcessStartInfo processStartInfo = null)
        {
            // For example, "C:\bin" with "tools\a.exe" gives "C:\bin\tools\a.exe". A missing file
            // throws before any start attempt.
            var actualPath = Path.Combine(binariesDirectory, ExePath);
            if (!File.Exists(actualPath))
            {
                throw new LocalDeploymentException(
                    "Nie odnaleziono pliku: " + actualPath);
            }

            // A caller-supplied ProcessStartInfo is changed in place; any setting this method does
            // not assign, such as output redirection, keeps the caller's value.
            processStartInfo = processStartInfo ?? new ProcessStartInfo();
            processStartInfo.UseShellExecute = _useShellExecute;
            processStartInfo.WorkingDirectory = WorkingDirectory == null ? binariesDirectory : Path.Combine(binariesDirectory, WorkingDirectory);
            processStartInfo.FileName = actualPath;
            // The concatenation always inserts a space: "-v" with null gives "-v ", and two nulls
            // give " ", which the whitespace test skips so Arguments keeps any earlier value.
            var arguments = CommandLineArguments + " " + extraArguments;
            if (!string.IsNullOrWhiteSpace(arguments))
                processStartInfo.Arguments = ReplaceAll(arguments, replacements);

            if (EnvironmentVariables != null)
            {
                foreach (var kvp in EnvironmentVariables)
                    processStartInfo.EnvironmentVariables[kvp.Key] = ReplaceAll(kvp.Value, replacements);
            }

            // Redirects only when there is text to send, matching the IsNullOrEmpty test that
            // later writes it.
            processStartInfo.RedirectStandardInput = RedirectedInput != null && RedirectedInput != string.Empty;

            Process process;
            try
            {
                process = Process.Start(processStartInfo);
            }
            catch (Win32Exception e)
            {
                // When RegistryHelper.ReadBoolean for HostedEnvironment returns true, every
                // Win32Exception from the start yields null, before the error code is examined.
                if (RegistryHelper.ReadBoolean(@"HostedEnvironment", null, false))
                    return null;

                // Native error code 1223 is the case AbortOnUacUserCancel controls: wrap and
                // throw, or return null. Any other code is rethrown unchanged.
                if (e.NativeErrorCode == 1223)
                {
                    if (AbortOnUacUserCancel)
                        throw new LocalDeploymentException(e);

                    return null;
                }
                else
                    throw;
            }

            try
            {
                if (!string.IsNullOrEmpty(RedirectedInput))
                {
                    var input = ReplaceAll(RedirectedInput, replacements);
                    // Bytes are written straight to BaseStream, bypassing the StreamWriter.
                    // Encoding.GetBytes emits no preamble, so only the encoded text is sent.
                    var bytes = (RedirectedInputEncoding ?? process.StandardInput.Encoding).GetBytes(input);

                    var result = process.StandardInput.BaseStream.BeginWrite(bytes, 0, bytes.Length, null, null);

                    // Waits up to RedirectedInputWriteTimeout ms, 10000 by default. On expiry the
                    // stream is closed, EndWrite is called and a timeout exception is thrown.
                    if (!result.AsyncWaitHandle.WaitOne(RedirectedInputWriteTimeout ?? 10000))
                    {
                        process.StandardInput.BaseStream.Close();
                        process.StandardInput.BaseStream.EndWrite(result);
                        throw new LocalDeploymentException(ExternalWorkflowResources.LaunchTimeoutMessage);
                    }
                    process.StandardInput.BaseStream.EndWrite(result);
                    // Closing standard input after a successful write tells the child that no more
                    // input follows.
                    process.StandardInput.BaseStream.Close();
                }

                if (WaitForExit)
                {
                    // On expiry this throws a LocalDeploymentException without a message and
                    // leaves the process running.
                    if (!process.WaitForExit(WaitForExitTimeout ?? -1))
                        throw new LocalDeploymentException();

                    // The exit code is checked only after a completed wait, because ExitCode is
                    // available only once the process has exited.
                    if (AbortOnError && process.ExitCode != 0)
                        throw new LocalDeploymentException();
                }
            }
            catch (ObjectDisposedException ex)
            {
                // An ObjectDisposedException from the input or wait steps is reported with the
                // same timeout message as a write timeout.
                throw new LocalDeploymentException(ExternalWorkflowResources.LaunchTimeoutMessage, ex);
            }
            return process;
        }

        /// <summary>
        /// Applies the pairs in sequence using ordinal string.Replace, so later pairs also see text
        /// inserted by earlier ones. For example, ("{a}","{b}") then ("{b}","x") turns "{a}" into
        /// "x". Null replacements return the input unchanged, and an empty key makes string.Replace
        /// throw ArgumentException.
        /// </summary>
        private static string ReplaceAll(string input, IEnumerable<KeyValuePair<string, string>> replacements)
        {
            if (replacements != null)
            {
                foreach (var pair in replacements)
                {
                    input = input.Replace(pair.Key, pair.Value);
                }
            }

            return input;
        }

        public bool ReportsProgress
        {
            get { return _reportsProgress; }
        }
    }

    /// <summary>
    /// The action type LaunchScenario holds. It adds only its own XML element name and a
    /// type-specific hash to the base.
    /// </summary>
    public sealed class LaunchAction : ActionBase, IEquatable<LaunchAction>
    {
        public LaunchAction(string exePath, string workingDirectory = null, string commandLineArguments = null,
            IEnumerable<KeyValuePair<string, string>> environmentVariables = null, string redirectedInput = null,
            int? redirectedInputWriteTimeout = null, Encoding redirectedInputEncoding = null, bool waitForExit = false,
            int? waitForExitTimeout = null, bool abortOnError = false, bool useShellExecute = false,
            bool abortOnUacUserCancel = false, bool reportsProgress = false)
            : base(exePath, workingDirectory, commandLineArguments, environmentVariables, redirectedInput,
                redirectedInputWriteTimeout, redirectedInputEncoding, waitForExit, waitForExitTimeout, abortOnError,
                useShellExecute, abortOnUacUserCancel, reportsProgress)
        {
        }

        internal override XElement ToXElement()
        {
            var element = base.ToXElement();
            // Renames the base element so that FromXElement accepts it back.
            element.Name = "LaunchAction";
            return element;
        }

        /// <summary>
        /// A wrong element name and a missing ExePath both throw ArgumentOutOfRangeException, which
        /// LaunchScenario.FromXElement catches to skip that child.
        /// </summary>
        internal static LaunchAction FromXElement(XElement element)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            if (element.Name != "LaunchAction")
                throw new ArgumentOutOfRangeException("element");

            string exePath, workingDirectory, commandLineArguments, redirectedInput;
            int? redirectedInputWriteTimeout, waitForExitTimeout;
            Encoding redirectedInputEncoding;
            bool waitForExit, abortOnError, useShellExecute, abortOnUacUserCancel, reportsProgress;
            List<KeyValuePair<string, string>> environmentVariables;
            FromXElementCommon(element, out exePath, out workingDirectory, out commandLineArguments,
                out redirectedInput, out redirectedInputWriteTimeout, out redirectedInputEncoding, out waitForExit,
                out waitForExitTimeout, out abortOnError, out environmentVariables, out useShellExecute, out abortOnUacUserCancel,
                out reportsProgress);

            return new LaunchAction(exePath, workingDirectory, commandLineArguments, environmentVariables,
                redirectedInput, redirectedInputWriteTimeout, redirectedInputEncoding, waitForExit, waitForExitTimeout,
                abortOnError, useShellExecute, abortOnUacUserCancel, reportsProgress);
        }

        public override int GetHashCode()
        {
            // XORing in the type name keeps a LaunchAction and a DeployAction with equal settings
            // from sharing a hash.
            return base.GetHashCode() ^ "LaunchAction".GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as LaunchAction);
        }

        public bool Equals(LaunchAction other)
        {
            // A null other reaches base.Equals, which returns false.
            return base.Equals(other);
        }
    }

    /// <summary>
    /// An action that also carries a DeployActionFrequency, written as an extra Frequency attribute
    /// and included in equality.
    /// </summary>
    public sealed class DeployAction : ActionBase, IEquatable<DeployAction>
    {
        private readonly DeployActionFrequency _frequency;
        public DeployActionFrequency Frequency { get { return _frequency; } }

        public DeployAction(string exePath, DeployActionFrequency frequency, string workingDirectory = null, string commandLineArguments = null,
            IEnumerable<KeyValuePair<string, string>> environmentVariables = null, string redirectedInput = null,
            int? redirectedInputWriteTimeout = null, Encoding redirectedInputEncoding = null, bool waitForExit = false,
            int? waitForExitTimeout = null, bool abortOnError = false, bool useShellExecute = false,
            bool abortOnUacUserCancel = false, bool reportsProgress = false)
            : base(exePath, workingDirectory, commandLineArguments, environmentVariables, redirectedInput,
                redirectedInputWriteTimeout, redirectedInputEncoding, waitForExit, waitForExitTimeout, abortOnError,
                useShellExecute, abortOnUacUserCancel, reportsProgress)
        {
            _frequency = frequency;
        }

        internal override XElement ToXElement()
        {
            var element = base.ToXElement();
            element.Name = "DeployAction";
            // Stored as the enum member name produced by ToString.
            element.Add(new XAttribute("Frequency", Frequency.ToString()));
            return element;
        }

        internal static DeployAction FromXElement(XElement element)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            if (element.Name != "DeployAction")
                throw new ArgumentOutOfRangeException("element");

            string exePath, workingDirectory, commandLineArguments, redirectedInput;
            int? redirectedInputWriteTimeout, waitForExitTimeout;
            Encoding redirectedInputEncoding;
            bool waitForExit, abortOnError, useShellExecute, abortOnUacUserCancel, reportsProgress;
            List<KeyValuePair<string, string>> environmentVariables;
            FromXElementCommon(element, out exePath, out workingDirectory, out commandLineArguments,
                out redirectedInput, out redirectedInputWriteTimeout, out redirectedInputEncoding, out waitForExit,
                out waitForExitTimeout, out abortOnError, out environmentVariables, out useShellExecute, out abortOnUacUserCancel,
                out reportsProgress);

            // A missing attribute gives BinariesChanged. An unparsable value makes Enum.TryParse
            // write the enum's zero value, and numeric text such as "2" is accepted even when no
            // member has that value.
            var frequency = DeployActionFrequency.BinariesChanged;
            var frequencyAttribute = element.Attribute("Frequency");
            if (frequencyAttribute != null)
                Enum.TryParse(frequencyAttribute.Value, out frequency);

            return new DeployAction(exePath, frequency, workingDirectory, commandLineArguments, environmentVariables,
                redirectedInput, redirectedInputWriteTimeout, redirectedInputEncoding, waitForExit, waitForExitTimeout,
                abortOnError, useShellExecute, abortOnUacUserCancel, reportsProgress);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode() ^ "DeployAction".GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as DeployAction);
        }

        public bool Equals(DeployAction other)
        {
            // The && short-circuits, so _frequency is read only after base.Equals has ruled out a
            // null other.
            return base.Equals(other) && _frequency == other._frequency;
        }
    }

    /// <summary>
    /// Scenariusz zewnętrznego uruchomienia.
    /// </summary>
    public sealed class LaunchScenario : IEquatable<LaunchScenario>
    {
        /// <summary>
        /// Names shared by ToXElement and FromXElement, so the XML written is the XML read.
        /// </summary>
        private const string LaunchScenarioElementName = "LaunchScenario";
        private const string NameAttributeName = "Name";
        private const string CanUpdateAttributeName = "CanUpdate";

        /// <summary>
        /// A scenario needs a name and at least one action. The sequence is stored as passed, so a
        /// deferred query is evaluated again on each use.
        /// </summary>
        internal LaunchScenario(string name, IEnumerable<LaunchAction> actions)
        {
            if (name == null)
                throw new ArgumentNullException("name");

            if (actions == null)
                throw new ArgumentNullException("actions");

            if (!actions.Any())
                throw new ArgumentOutOfRangeException("actions");

            Name = name;
            Actions = actions;
        }

        /// <summary>
        /// Pobiera nazwę scenariusza.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Pobiera lub ustawia, czy procedura autoaktualizacji ma wywołać ten scenariusz.
        /// </summary>
        public bool CanUpdate { get; set; }

        /// <summary>
        /// Pobiera kolejne akcje do wykonania.
        /// </summary>
        internal IEnumerable<LaunchAction> Actions { get; private set; }

        internal XElement ToXElement()
        {
            var element = new XElement(LaunchScenarioElementName,
                                       new XAttribute(NameAttributeName, Name),
                                       new XAttribute(CanUpdateAttributeName, CanUpdate));

            // Each action becomes a LaunchAction child element in sequence order, after the Name
            // and CanUpdate attributes.
            element.Add(Actions.Select(a => a.ToXElement()).ToArray());
            return element;
        }

        internal static LaunchScenario FromXElement(XElement element)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            if (element.Name != LaunchScenarioElementName)
                throw new ArgumentOutOfRangeException("element");

            var name = XmlHelpers.GetAttributeValue(element, NameAttributeName, true);
            var canUpdate = XmlHelpers.GetAttributeValue(element, CanUpdateAttributeName, false, false);
            var actions = new List<LaunchAction>();

            // Each child element is tried as a LaunchAction; one that throws ArgumentException is
            // skipped silently. If every child is skipped, the empty list makes the constructor
            // throw ArgumentOutOfRangeException, which reaches the caller.
            foreach (var actionElement in element.Elements())
            {
                try
                {
                    var action = LaunchAction.FromXElement(actionElement);
                    actions.Add(action);
                }
                catch (ArgumentException)
                {
                    continue;
                }
            }

            return new LaunchScenario(name, actions) { CanUpdate = canUpdate };
        }

        public bool Equals(LaunchScenario other)
        {
            // Actions are compared in order with LaunchAction.Equals, so reordering the actions
            // makes two scenarios unequal.
            return other != null && Name == other.Name &&
                CanUpdate == other.CanUpdate && Actions.SequenceEqual(other.Actions);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as LaunchScenario);
        }

        public override int GetHashCode()
        {
            // XOR over the action hashes ignores order, consistent with the order-sensitive
            // Equals. Two equal actions cancel each other's contribution.
            var result = "ZenleZa.Mox.Launcher.LaunchScenario".GetHashCode();
            result ^= Name.GetHashCode();
            result ^= CanUpdate.GetHashCode();
            foreach (var action in Actions)
            {
                result ^= action.GetHashCode();
            }
            return result;
        }
    }
}
