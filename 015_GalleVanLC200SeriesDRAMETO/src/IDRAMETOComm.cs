/*
 * Declares command exchange with response timeout, closing, and demo data stream control.
 */
using System;

namespace GalleVan.LC200Series.DRAMETO
{
   public interface IDRAMETOComm
   {
      int TimeoutResponse { get; set; }

      void CloseComm();
      String  SendCmd(String cmd);
      bool OpenDemoDataStream();
      void CloseDemoDataStream();
   }
}
