using System;

namespace TELBEZO.Hive.Cms.Shared.Contracts
{
    /// <summary>The outcome of an operation: success, or failure with an error message.</summary>
    public class Result
    {
        public bool IsSuccess { get; }
        public string Error { get; }
        public bool IsFailure => !IsSuccess;

        protected Result(bool isSuccess, string error)
        {
            IsSuccess = isSuccess;
            Error = error;
        }

        public static Result Success() => new Result(true, null);
        public static Result Failure(string error) => new Result(false, error);
        public static Result<T> Success<T>(T value) => new Result<T>(true, value, null);
        public static Result<T> Failure<T>(string error) => new Result<T>(false, default(T), error);
    }

    /// <summary>The outcome of an operation that gives a value when it succeeds.</summary>
    public class Result<T> : Result
    {
        public T Value { get; }

        protected internal Result(bool isSuccess, T value, string error)
            : base(isSuccess, error)
        {
            Value = value;
        }
    }

    /// <summary>Runs an action only when a result is a success.</summary>
    public static class ResultExtensions
    {
        public static Result OnSuccess(this Result result, Action action)
        {
            if (result != null && result.IsSuccess) action?.Invoke();
            return result;
        }

        public static Result<T> OnSuccess<T>(this Result<T> result, Action<T> action)
        {
            if (result != null && result.IsSuccess) action?.Invoke(result.Value);
            return result;
        }

        public static Result OnFailure(this Result result, Action<string> action)
        {
            if (result != null && result.IsFailure) action?.Invoke(result.Error);
            return result;
        }
    }
}
