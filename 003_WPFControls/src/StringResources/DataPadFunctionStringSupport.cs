/*
 * Maps each formula category and formula function to a string obtained from a resource loader, one
 * read-only property per entry. Each getter passes a fixed key to
 * DataPadControlStringLoader.GetStringFromResource and returns the result unchanged. Nothing is
 * cached, so every read repeats the lookup. The supplied loader is the object's only state, given
 * once through the constructor. The category properties come first, followed by the function
 * properties in alphabetical order of their suffix.
 */
using WPFControls.Resources;

namespace WPFControls.StringResources
{
    /// <summary>
    /// Has no access modifier, so it is internal to the assembly; an instance is a thin view over
    /// one loader and adds no behaviour beyond picking keys.
    /// </summary>
    class DataPadFunctionStringSupport
    {
        /// <summary>
        /// Every property goes through this loader. It is assigned only in the constructor, so one
        /// instance always reads from the same loader.
        /// </summary>
        private DataPadControlStringLoader mStringResources;

        /// <summary>
        /// The loader is stored without a check. A null loader is accepted here, but the first
        /// property read then throws NullReferenceException.
        /// </summary>
        public DataPadFunctionStringSupport(DataPadControlStringLoader loader)
        {
            mStringResources = loader;
        }

        /// <summary>
        /// The category keys share the IDS_FormCat prefix. Their suffixes do not always match the
        /// property names, so the key string here, not the property name, is what the loader is
        /// asked for.
        /// </summary>
        public string FormulaCategoryDateTime
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FormCatDateTime");
            }
        }

        /// <summary>
        /// The property name spells out Information while the key is IDS_FormCatInfo; renaming the
        /// property leaves the looked-up key unchanged.
        /// </summary>
        public string FormulaCategoryInformation
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FormCatInfo");
            }
        }
        public string FormulaCategoryLogical
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FormCatLogical");
            }
        }
        public string FormulaCategoryLookup
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FormCatLookup");
            }
        }
        /// <summary>
        /// The key IDS_FormCatMath is shorter than the property name MathAndTrig; both must be kept
        /// as they are for existing resources to be found.
        /// </summary>
        public string FormulaCategoryMathAndTrig
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FormCatMath");
            }
        }
        public string FormulaCategoryStatistical
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FormCatStatistical");
            }
        }
        public string FormulaCategoryText
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FormCatText");
            }
        }
        /// <summary>
        /// From here on, each property named FormulaTip plus a suffix reads the key IDS_Fn plus the
        /// same suffix, with the same capitals. Adding a function means adding both a property here
        /// and a string under the matching key in whatever the loader reads from.
        /// </summary>
        public string FormulaTipABS
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnABS");
            }
        }
        public string FormulaTipACOS
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnACOS");
            }
        }
        public string FormulaTipACOSH
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnACOSH");
            }
        }
        public string FormulaTipADDRESS
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnADDRESS");
            }
        }
        public string FormulaTipAND
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnAND");
            }
        }
        public string FormulaTipASIN
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnASIN");
            }
        }
        public string FormulaTipASINH
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnASINH");
            }
        }
        public string FormulaTipATAN
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnATAN");
            }
        }
        /// <summary>
        /// The digit belongs to both the property suffix and the key, so ATAN2 reads IDS_FnATAN2
        /// and not the ATAN key.
        /// </summary>
        public string FormulaTipATAN2
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnATAN2");
            }
        }
        public string FormulaTipATANH
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnATANH");
            }
        }
        public string FormulaTipAVERAGE
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnAVERAGE");
            }
        }
        public string FormulaTipCEILING
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnCEILING");
            }
        }
        public string FormulaTipCHAR
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnCHAR");
            }
        }
        public string FormulaTipCHOOSE
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnCHOOSE");
            }
        }
        public string FormulaTipCLEAN
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnCLEAN");
            }
        }
        public string FormulaTipCODE
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnCODE");
            }
        }
        public string FormulaTipCOLUMN
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnCOLUMN");
            }
        }
        public string FormulaTipCOLUMNS
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnCOLUMNS");
            }
        }
        public string FormulaTipCONCATENATE
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnCONCATENATE");
            }
        }
        public string FormulaTipCOS
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnCOS");
            }
        }
        public string FormulaTipCOSH
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnCOSH");
            }
        }
        public string FormulaTipCOUNT
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnCOUNT");
            }
        }
        public string FormulaTipCOUNTA
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnCOUNTA");
            }
        }
        /// <summary>
        /// COUNT, COUNTA and COUNTIF each have their own full key, and the three getters never fall
        /// back to one another.
        /// </summary>
        public string FormulaTipCOUNTIF
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnCOUNTIF");
            }
        }
        public string FormulaTipDATE
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnDATE");
            }
        }
        public string FormulaTipDATEVALUE
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnDATEVALUE");
            }
        }
        public string FormulaTipDAY
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnDAY");
            }
        }
        /// <summary>
        /// The key is written as one word, IDS_FnERRORTYPE, matching the property suffix exactly.
        /// </summary>
        public string FormulaTipERRORTYPE
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnERRORTYPE");
            }
        }
        public string FormulaTipEVEN
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnEVEN");
            }
        }
        public string FormulaTipEXACT
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnEXACT");
            }
        }
        public string FormulaTipEXP
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnEXP");
            }
        }
        public string FormulaTipFACT
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnFACT");
            }
        }
        /// <summary>
        /// FALSE and TRUE are looked up like any other function; no boolean value is involved in
        /// either getter.
        /// </summary>
        public string FormulaTipFALSE
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnFALSE");
            }
        }
        public string FormulaTipFIND
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnFIND");
            }
        }
        public string FormulaTipFLOOR
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnFLOOR");
            }
        }
        public string FormulaTipHLOOKUP
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnHLOOKUP");
            }
        }
        public string FormulaTipHOUR
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnHOUR");
            }
        }
        public string FormulaTipIF
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnIF");
            }
        }
        public string FormulaTipINDEX
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnINDEX");
            }
        }
        public string FormulaTipINDIRECT
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnINDIRECT");
            }
        }
        public string FormulaTipINT
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnINT");
            }
        }
        public string FormulaTipISBLANK
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnISBLANK");
            }
        }
        public string FormulaTipISERR
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnISERR");
            }
        }
        public string FormulaTipISERROR
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnISERROR");
            }
        }
        public string FormulaTipISLOGICAL
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnISLOGICAL");
            }
        }
        public string FormulaTipISNA
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnISNA");
            }
        }
        public string FormulaTipISNONTEXT
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnISNONTEXT");
            }
        }
        public string FormulaTipISNUMBER
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnISNUMBER");
            }
        }
        public string FormulaTipISREF
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnISREF");
            }
        }
        public string FormulaTipISTEXT
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnISTEXT");
            }
        }
        public string FormulaTipLEFT
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnLEFT");
            }
        }
        public string FormulaTipLEN
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnLEN");
            }
        }
        public string FormulaTipLN
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnLN");
            }
        }
        public string FormulaTipLOG
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnLOG");
            }
        }
        /// <summary>
        /// As with ATAN2, the digits form part of the key, so LOG10 and LOG read different strings.
        /// </summary>
        public string FormulaTipLOG10
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnLOG10");
            }
        }
        public string FormulaTipLOOKUP
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnLOOKUP");
            }
        }
        public string FormulaTipLOWER
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnLOWER");
            }
        }
        public string FormulaTipMATCH
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnMATCH");
            }
        }
        public string FormulaTipMAX
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnMAX");
            }
        }
        public string FormulaTipMID
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnMID");
            }
        }
        public string FormulaTipMIN
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnMIN");
            }
        }
        public string FormulaTipMINUTE
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnMINUTE");
            }
        }
        public string FormulaTipMOD
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnMOD");
            }
        }
        public string FormulaTipMONTH
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnMONTH");
            }
        }
        /// <summary>
        /// The single-letter suffix gives the key IDS_FnN, distinct from IDS_FnNOT and IDS_FnNOW,
        /// which follow.
        /// </summary>
        public string FormulaTipN
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnN");
            }
        }
        public string FormulaTipNOT
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnNOT");
            }
        }
        public string FormulaTipNOW
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnNOW");
            }
        }
        public string FormulaTipODD
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnODD");
            }
        }
        public string FormulaTipOFFSET
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnOFFSET");
            }
        }
        public string FormulaTipOR
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnOR");
            }
        }
        public string FormulaTipPI
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnPI");
            }
        }
        public string FormulaTipPRODUCT
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnPRODUCT");
            }
        }
        public string FormulaTipPROPER
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnPROPER");
            }
        }
        /// <summary>
        /// The getter returns the same loader string on every read; it does no computation of its
        /// own.
        /// </summary>
        public string FormulaTipRAND
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnRAND");
            }
        }
        public string FormulaTipREPLACE
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnREPLACE");
            }
        }
        public string FormulaTipREPT
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnREPT");
            }
        }
        public string FormulaTipRIGHT
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnRIGHT");
            }
        }
        public string FormulaTipROUND
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnROUND");
            }
        }
        /// <summary>
        /// ROUND, ROUNDDOWN and ROUNDUP are kept in alphabetical order, and each reads its own
        /// complete key.
        /// </summary>
        public string FormulaTipROUNDDOWN
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnROUNDDOWN");
            }
        }
        public string FormulaTipROUNDUP
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnROUNDUP");
            }
        }
        public string FormulaTipROW
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnROW");
            }
        }
        public string FormulaTipROWS
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnROWS");
            }
        }
        public string FormulaTipSEARCH
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnSEARCH");
            }
        }
        public string FormulaTipSECOND
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnSECOND");
            }
        }
        public string FormulaTipSIGN
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnSIGN");
            }
        }
        public string FormulaTipSIN
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnSIN");
            }
        }
        public string FormulaTipSINH
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnSINH");
            }
        }
        public string FormulaTipSQRT
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnSQRT");
            }
        }
        public string FormulaTipSTDEV
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnSTDEV");
            }
        }
        public string FormulaTipSTDEVP
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnSTDEVP");
            }
        }
        public string FormulaTipSUBSTITUTE
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnSUBSTITUTE");
            }
        }
        public string FormulaTipSUM
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnSUM");
            }
        }
        public string FormulaTipSUMIF
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnSUMIF");
            }
        }
        public string FormulaTipSUMSQ
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnSUMSQ");
            }
        }
        /// <summary>
        /// The single-letter suffix gives the key IDS_FnT, separate from TAN, TANH and TEXT, which
        /// follow.
        /// </summary>
        public string FormulaTipT
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnT");
            }
        }
        public string FormulaTipTAN
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnTAN");
            }
        }
        public string FormulaTipTANH
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnTANH");
            }
        }
        public string FormulaTipTEXT
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnTEXT");
            }
        }
        public string FormulaTipTIME
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnTIME");
            }
        }
        public string FormulaTipTIMEVALUE
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnTIMEVALUE");
            }
        }
        public string FormulaTipTODAY
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnTODAY");
            }
        }
        public string FormulaTipTRIM
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnTRIM");
            }
        }
        public string FormulaTipTRUE
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnTRUE");
            }
        }
        public string FormulaTipTRUNC
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnTRUNC");
            }
        }
        public string FormulaTipTYPE
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnTYPE");
            }
        }
        public string FormulaTipUPPER
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnUPPER");
            }
        }
        public string FormulaTipVALUE
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnVALUE");
            }
        }
        /// <summary>
        /// VAR and VARP each have their own full key, so a missing VARP string does not fall back
        /// to the VAR text.
        /// </summary>
        public string FormulaTipVAR
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnVAR");
            }
        }
        public string FormulaTipVARP
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnVARP");
            }
        }
        public string FormulaTipVLOOKUP
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnVLOOKUP");
            }
        }
        public string FormulaTipWEEKDAY
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnWEEKDAY");
            }
        }
        /// <summary>
        /// Like every getter here, this one hands back whatever the loader returns for its key,
        /// including for a key the loader does not know, without any check.
        /// </summary>
        public string FormulaTipYEAR
        {
            get
            {
                return mStringResources.GetStringFromResource("IDS_FnYEAR");
            }
        }
    }
}
