using System;
using System.Text;

using BRADEZA.SolviMex.Extensions;

namespace BRADEZA.SolviMex.Protocols.Objects
{
   /// <summary>
   ///    Container-Object für den <see cref="MBusDataHeaderObject" />.
   /// </summary>
   public class MBusFixedDataHeaderObject : MBusDataHeaderObject, IDisposable
   {
      #region Fields

      private bool disposed;

      #endregion

      #region  Methods

      /// <inheritdoc />
      protected override void Dispose(bool disposing)
      {
         if (disposed)
            return;

         // This class holds no resources of its own; the flag only keeps the base class from being
         // disposed twice through this override.
         disposed = true;
         base.Dispose(disposing);
      }

      /// <inheritdoc />
      internal override void OutputFormated(StringBuilder sb)
      {
      }

      /// <summary>
      ///    A fixed data header carries no manufacturer, so its name is empty.
      /// </summary>
      public override string GetFullQualifiedManufacturer()
      {
         return string.Empty;
      }
      #endregion
   }
}
