/*
 * Bindable set of recording sequence ids with an optional date; HasRecordings is false for both a
 * null and an empty id list.
 */
using System;

using System.Collections.Generic;



using Telvonex.UI.Mvvm;



namespace Client.Logs

{

  public class RecordingsList : Notifier, ICloneable

  {

    public IList<int> Ids { get => Get<IList<int>>(); set => Set(value); }

    public DateTime? DateTime { get => Get<DateTime?>(); set => Set(value); }





    public bool HasRecordings

    {

      get { return Ids != null && Ids.Count > 0; }

    }



    public object Clone()

    {

      var recordings = new RecordingsList();

      recordings.DateTime = DateTime;

      // The ids are copied into a new list, so clone and original can change their lists
      // independently; a null list stays null.
      recordings.Ids = Ids == null ? null : new List<int>(Ids);

      

      return recordings;

    }

  }

}
