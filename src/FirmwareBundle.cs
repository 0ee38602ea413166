/*
 * Holds the command-line settings in static fields, parses them once at startup, and checks them
 * before any flashing. Validate reads the parsed values and returns an empty string when they are
 * usable, or else the first applicable localized error message. GetData then loads the firmware
 * file named by the arguments. ExtractCommandLineArgs must run before Validate; otherwise IsParsed
 * is false and Validate reports an unknown error.
 */
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using DsjFwInstaller.Enums;
using DsjFwInstaller.Helpers;
using DsjFwInstaller.Resources.Localization;

namespace DsjFwInstaller
{
    public class FirmwareBundle
    {
        /// <summary>
        /// Static, so one parse serves the whole process, and a later parse overwrites only the
        /// flags it finds.
        /// </summary>
        private static string _printerIpAddress;
        private static string _fileName;
        private static string _firmwareRevision;
        private static string _printerType;
        private static bool IsParsed { get; set; }
        public static string PrinterIpAddress => _printerIpAddress;
        
        public static string FileName => _fileName;
        
        public static string FirmwareRevision => _firmwareRevision;
      
        public static string PrinterType => _printerType;

        public static void ExtractCommandLineArgs(string[] Args)
        {
            try
            {
                if (Args != null && Args.Length > 0)
                {
                    // The bound Length - 1 ensures that each flag has a following value; a
                    // trailing flag without one is skipped. For {"--ip","a","--file"}, i=0 reads
                    // "a", i becomes 2, and the loop ends before "--file".
                    for (var i = 0; i < Args.Length - 1; i++)
                    {
                        // Unrecognised tokens are skipped one at a time; a repeated flag keeps its
                        // last value.
                        switch (Args[i])
                        {
                            case "--ip":
                                {
                                    i++;
                                    _printerIpAddress = Args[i];
                                    break;
                                }
                            case "--file":
                                {
                                    i++;
                                    _fileName = Args[i];
                                    break;
                                }
                            case "--version":
                                {
                                    i++;
                                    _firmwareRevision = Args[i];
                                    break;
                                }
                            case "--type":
                                {
                                    i++;
                                    _printerType = Args[i];
                                    break;
                                }
                        }
                    }
                }
                // Set even when no flag matched, so with null or empty Args Validate reports empty
                // arguments.
                IsParsed = true;
            }
            catch(Exception)
            {
                // Any exception leaves IsParsed false, which Validate turns into the unknown-error
                // message.
                IsParsed = false;
            }
        }

        /// <summary>
        /// Returns null when the file does not exist, so callers must check the result before
        /// flashing.
        /// </summary>
        public static byte[] GetData()
        {
            byte[] fileData = null;
            if (File.Exists(FileName))
                fileData = File.ReadAllBytes(FileName);
            return fileData;
        }

        /// <summary>
        /// The checks run in a fixed order and the first failure wins, so at most one message is
        /// returned; an empty string means every check passed.
        /// </summary>
        public static string Validate()
        {
            if (IsParsed == false)
            {
                return ResourceLoader.PreLoadedResourceDictionary[ErrorCode.UnknowError.ToString()].ToString();
            }
            // When all four values are empty, this single message is returned instead of the
            // missing-IP message.
            if(string.IsNullOrEmpty(PrinterIpAddress) && string.IsNullOrEmpty(FileName)  && string.IsNullOrEmpty(FirmwareRevision)  && string.IsNullOrEmpty(PrinterType))
            {
                return ResourceLoader.PreLoadedResourceDictionary[ErrorCode.CommandLineArgsEmpty.ToString()].ToString();
            }
            if (string.IsNullOrEmpty(PrinterIpAddress))
            {
                return ResourceLoader.PreLoadedResourceDictionary[ErrorCode.CommandLineArgsMissingIPAddress.ToString()].ToString();
            }
            if (string.IsNullOrEmpty(FileName))
            {
                return ResourceLoader.PreLoadedResourceDictionary[ErrorCode.CommandLineArgsMissingFileName.ToString()].ToString();
            }
            if (string.IsNullOrEmpty(FirmwareRevision))
            {
                return ResourceLoader.PreLoadedResourceDictionary[ErrorCode.CommandLineArgsMissingFirmwareRevision.ToString()].ToString();
            }
            if(string.IsNullOrEmpty(PrinterType))
            {
                return ResourceLoader.PreLoadedResourceDictionary[ErrorCode.CommandLineArgsMissingPrinterType.ToString()].ToString();
            }
            // The comparison ignores case, so "sirius" and "SIRIUS" both pass; any other family is
            // rejected here.
            if (String.Compare(PrinterType, PrinterFamily.Sirius.ToString(),true) != 0)
            {
                return ResourceLoader.PreLoadedResourceDictionary[ErrorCode.CommandLineArgsHasInvalidaPrinterType.ToString()].ToString();
            }
            // The file's existence is tested only after every argument is present, so its message
            // can include the path.
            if (File.Exists(FileName) == false)
            {
                return string.Format(ResourceLoader.PreLoadedResourceDictionary[ErrorCode.CommandLineArgsMissingFileInPath.ToString()].ToString(), FileName);
            }
            // The signature check runs last, after the file is known to exist; a failed check
            // names the file in the message.
            bool isValidSign = HPSignCheckUtils.IsValidSignature(FileName, false);
            if (!isValidSign)
            {
                return string.Format(ResourceLoader.PreLoadedResourceDictionary[ErrorCode.FulSignatureDoesNotMatch.ToString()].ToString(), FileName);
            }
            return string.Empty;
        }
    }
}
