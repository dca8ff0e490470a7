using System;
using System.Collections.Generic;
using System.Linq;
using Mivotor.Chromeleon.Common.Symbols.Interfaces;

namespace Mivotor.Chromeleon.DDK.V2.Symbols.Client.Implementation
{
    /// <summary>
    /// This class wraps the public interface objects from CDS and provides objects with the V2 DDK interface.
    /// To make sure that the mapping between CDS objects and V2 DDK objects is unique, it keeps a dictonary of
    /// all created V2 DDK symbols.
    /// </summary>
    public class SymbolFactory: IDisposable
    {
        /// <summary>
        /// factory method to create symbol objects
        /// </summary>
        /// <param name="coSymbol">wrapped CDS object</param>
        /// <returns>V2 DDK symbol object implementing ISymbol</returns>
        /// <exception cref="ArgumentException">If there is no V2 DDK type for the type of co_symbol</exception>
        public ISymbol GetSymbol(Common.Symbols.Interfaces.ISymbol coSymbol)
        {
            // A null CDS symbol yields null rather than an exception, so callers can pass unset
            // CDS references straight through.
            if (coSymbol == null)
                return null;
            // The path is the cache key, so each path maps to one wrapper for the factory's
            // lifetime, even if a different CDS object later reports the same path.
            string path = coSymbol.Path;

            ISymbol symbol;
            // On a cache hit the existing wrapper is returned, so repeated lookups give
            // reference-equal objects.
            bool bret = this.m_Symbols.TryGetValue(path, out symbol);
            if (bret == true)
                return symbol;


            // CreateSymbol throws ArgumentException for an unknown type, and nothing is cached in
            // that case.
            symbol = this.CreateSymbol(coSymbol);

            // Only non-null wrappers are stored.
            if (symbol != null)
                this.m_Symbols.Add(path, symbol);

            return symbol;
        }

        /// <summary>
        /// factory method to create symbol objects
        /// </summary>
        /// <typeparam name="T">type of V2 symbol</typeparam>
        /// <param name="coSymbol">wrapped CDS object</param>
        /// <returns>V2 DDK symbol object</returns>
        /// <exception cref="ArgumentException">If there is no V2 DDK type for the type of co_symbol</exception>
        public T GetSymbol<T>(Common.Symbols.Interfaces.ISymbol coSymbol) where T : class, ISymbol
        {
            // Yields null when the wrapper for this path is not a T. The wrapper is still cached,
            // so a later call with the right type finds it.
            return this.GetSymbol(coSymbol) as T;
        }

        /// <summary>
        /// Create symbol dependent on type of co symbol
        /// </summary>
        /// <param name="coSymbol"></param>
        /// <returns></returns>
        private ISymbol CreateSymbol(Common.Symbols.Interfaces.ISymbol coSymbol)
        {
            // Dispatch uses the reported Type, not the runtime interface. If the object does not
            // implement the interface matching its Type, the `as` cast hands null to the wrapper
            // constructor.
            switch (coSymbol.Type)
            {
                case Common.Symbols.Interfaces.SymbolType.SymbolTable:
                    return new SymbolTable(this, coSymbol as Common.Symbols.Interfaces.ISymbolTable);
                case Common.Symbols.Interfaces.SymbolType.Device:
                case Common.Symbols.Interfaces.SymbolType.Module:
                    return new Device(this, coSymbol as Common.Symbols.Interfaces.IDevice);
                case Common.Symbols.Interfaces.SymbolType.Channel:
                case Common.Symbols.Interfaces.SymbolType.DataFile:
                    return new Channel(this, coSymbol as Common.Symbols.Interfaces.IChannel);
                case Common.Symbols.Interfaces.SymbolType.Struct:
                    return new Struct(this, coSymbol as Common.Symbols.Interfaces.IStruct);
                case Common.Symbols.Interfaces.SymbolType.NumericProperty:
                    return new NumericProperty(this, coSymbol as Common.Symbols.Interfaces.INumericProperty);
                case Common.Symbols.Interfaces.SymbolType.StringProperty:
                    return new StringProperty(this, coSymbol as Common.Symbols.Interfaces.IStringProperty);
                case Common.Symbols.Interfaces.SymbolType.Command:
                    return new Command(this, coSymbol as Common.Symbols.Interfaces.ICommand);
                case Common.Symbols.Interfaces.SymbolType.NumericParameter:
                    return new NumericParameter(this, coSymbol as Common.Symbols.Interfaces.INumericParameter);
                case Common.Symbols.Interfaces.SymbolType.StringParameter:
                    return new StringParameter(this, coSymbol as Common.Symbols.Interfaces.IStringParameter);
                case Common.Symbols.Interfaces.SymbolType.ReferenceParameter:
                    return new ReferenceParameter(this, coSymbol as Common.Symbols.Interfaces.IReferenceParameter);
                default:
                    throw new ArgumentException("Unknown contract symbol type");
            }            
        }
             
        /// <summary>
        /// Convert Symboltype from DDK to Contract
        /// </summary>
        /// <param name="type">DDK type</param>
        /// <returns>Contract type</returns>
        internal static Common.Symbols.Interfaces.SymbolType TypeDDKToContract(Symbols.SymbolType type)
        {
            // This is a plain numeric cast, so both enums must keep identical member values. A
            // value with no counterpart still converts without an exception.
            return (Common.Symbols.Interfaces.SymbolType)(int)type;
        }

        /// <summary>
        /// Convert Symboltype from Contract to DDK
        /// </summary>
        /// <param name="cotype">Contract type</param>
        /// <returns>DDK type</returns>
        internal static Symbols.SymbolType TypeContractToDDK(Common.Symbols.Interfaces.SymbolType cotype)
        {
            // Same value-for-value rule as TypeDDKToContract.
            return (Symbols.SymbolType)(int)cotype;
        }

        /// <summary>
        /// Convert AuditLevel from Contract to DDK
        /// </summary>
        /// <param name="coLevel">CO audit level</param>
        /// <returns>DDK audit level</returns>
        internal static AuditLevel AuditLevelContractToDDK(Common.Symbols.Interfaces.AuditLevel coLevel)
        {
            // Relies on the contract and DDK AuditLevel enums sharing numeric values.
            return (AuditLevel)(int)coLevel;
        }

        #region IDisposable Members

        private bool m_Disposed = false;

        /// <summary>
        /// Dispose this object
        /// </summary>
        public void Dispose()
        {
            // Locking the instance and checking the flag make disposal run only once.
            lock (this)
            {
                if (!this.m_Disposed)
                {
                    // Only wrappers deriving from Symbol are disposed. Any other ISymbol entry is
                    // simply dropped from the cache.
                    foreach (var item in (m_Symbols.Values.OfType<Symbol>()))
                    {
                        item.Dispose();
                    }

                    this.m_Symbols.Clear();

                    this.m_Disposed = true;
                    GC.SuppressFinalize(this);
                }
            }
        }

        #endregion

        private Dictionary<string, ISymbol> m_Symbols = new Dictionary<string, ISymbol>();
    }
}
