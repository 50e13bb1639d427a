using System;
using System.Threading;

namespace VALBERIO.Common {
   /// <summary>
   /// Wraps System.Threading.Timer; Tick runs on a thread-pool thread, not the UI thread.
   /// </summary>
   public class TimerEx : IDisposable {
      #region Membervariablen
      private Timer timerHandler;
      private bool isDisposed;
      private int elapsedTime;
      private int intervalTime;

      public Action Tick;
      #endregion

      #region CTor
      public TimerEx(){
         // Infinite due time and period create the timer disabled until Start is called.
         timerHandler=new Timer(new TimerCallback(OnTimer),null,Timeout.Infinite,Timeout.Infinite);
      }
      #endregion


      #region Properties
      public int Elapsed{
         get{return elapsedTime;}
      }

      public int Interval{
         get{return intervalTime;}
         set{intervalTime=value;}
      }
      #endregion

      #region Methoden
      private void OnTimer(object state){
         // Adds the configured interval per callback, so Elapsed counts nominal milliseconds, e.g.
         // five ticks at 200 give 1000.
         elapsedTime+=intervalTime;

         if(Tick!=null)
            Tick();
      }

      /// <summary>
      /// Startet den Timer
      /// </summary>
      public void Start(){
         elapsedTime=0;

         // An interval of zero or less leaves the timer stopped, while Elapsed is still reset.
         if(intervalTime>0)
            timerHandler.Change(intervalTime,intervalTime);
      }

      /// <summary>
      /// Stopt den Timer
      /// </summary>
      public void Stop(){
         timerHandler.Change(Timeout.Infinite,Timeout.Infinite);
      }

      /// <summary>
      /// Diese Methode gibt alle Ressourcen dieser Klasse frei
      /// </summary>
      public void Dispose(){
         // Repeated calls return early, so the timer is disposed at most once.
         if(isDisposed)
            return;

         isDisposed=true;

         GC.SuppressFinalize(this);

         try{
            if(timerHandler!=null)
               timerHandler.Dispose();
         }catch{
            timerHandler=null;
         }
      }
      #endregion
   }
}
