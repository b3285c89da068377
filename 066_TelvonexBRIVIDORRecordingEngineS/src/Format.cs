namespace Telvonex.BRIVIDOR.RecordingEngineService {

/// <summary>
/// Report formats the engine is asked for on Stop.
/// </summary>
public enum Format {
  XML
}

}
