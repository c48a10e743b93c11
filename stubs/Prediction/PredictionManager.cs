// Stand-in for the product's prediction component library (Jalnetro.Components.Prediction): the
// message that the listener and the prediction process exchange, one JSON line each, and the names
// of the process's languages and states.
namespace Jalnetro.Components.Prediction
{
    public class PredictionMessage
    {
        public string Type { get; set; }

        public string Message { get; set; }
    }

    public static class PredictionManager
    {
        public enum SupportedPredictionLanguages { da, nb, nn, sv }

        public enum PredictionEngineStates { Loading, Ready }
    }
}
