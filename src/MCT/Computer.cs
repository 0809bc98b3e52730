/*
 * Turns time-stamped 2D position recordings into timing and speed measures, mostly along the y
 * axis: a reaction time, an end-phase time, speeds before and after a turning point, and an
 * average lean-angle speed. Most methods first put the data on an even sampleTimeDelta grid with
 * Resample, optionally negate y, smooth twice with GetSmooth, then take central-difference speeds
 * and find turning points with GetExtrema. ComputeEndPhaseTime needs a reaction time as input.
 * ComputeVelocitiesTopBottom and ComputeLeanAngleYVelocity take both the reaction and end-phase
 * times to bound the window they analyse.
 */
namespace MCT
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using UnityEngine;

    using Virtualis;

    using System.IO;

    /// <summary>
    /// The class is static and non-generic so that it can hold the SplitIntoSequences and
    /// MergeSequences extension methods.
    /// </summary>
    public static class Computer
    {
        /// <summary>
        /// Grid step used by both Resample overloads, and the full width of the refinement window
        /// in ComputeReactionTime_VelocityVariations.
        /// </summary>
        private const float sampleTimeDelta = 0.05f;
        /// <summary>
        /// Returns a fixed folder path, creating the folder and logging it on any access where it
        /// does not yet exist.
        /// </summary>
        internal static string tmpFolder {
            get {
                string tmpFolder = @"C:\Users\TestUser\Tests\mct_records\intermediate";
                if (!Directory.Exists(tmpFolder))
                {
                    Directory.CreateDirectory(tmpFolder);
                    Debug.Log($"Tmp folder created at {tmpFolder}");
                }
                return tmpFolder;
            }
        }

        /// <summary>
        /// Works on y only: it returns the start time of the first segment whose absolute y speed
        /// exceeds the first segment's speed by more than 10%, or the first record's time if no
        /// segment does.
        /// </summary>
        public static float? ComputeReactionTime(IEnumerable<Record<Vector2>> records, bool reversed)
        {
            var newRecords = records.Select(r => new Record<float> { Time = r.Time, Value = r.Value.y }).ToList();
            Debug.Log(string.Join("\n", newRecords));
            float previousVelocity = 0;

            for (var i = 1; i < newRecords.Count; i++)
            {
                // Forward difference between consecutive records, so segment i spans records i-1
                // and i.
                var velocity = Mathf.Abs((newRecords[i].Value - newRecords[i - 1].Value) / (newRecords[i].Time - newRecords[i - 1].Time));

                if (i == 1)
                {
                    // previousVelocity is set only here, so every later segment is compared with
                    // the first one rather than with its neighbour; a first speed of 2 gives a
                    // threshold of 2.2.
                    previousVelocity = velocity;
                }
                else if (velocity > previousVelocity * 1.1F)
                {
                    // Velocity markedly increasing
                    return newRecords[i].Time;
                }
            }

            // No marked speed-up was found, so the recording's start is returned.
            return newRecords[0].Time;
        }

        /// <summary>
        /// The mean speed over the rest window [restStart, restStart + restDuration] is the
        /// baseline; the result is the time of the first speed sample after the window that exceeds
        /// it.
        /// </summary>
        public static float ComputeReactionTime_Velocity(IEnumerable<Record<Vector2>> records, float restStart = 0F, float restDuration = 0.15F)
        {
            var velocityRecords = ComputeVelocities(records);
            var restVelocities = velocityRecords.Where(velocityRecord => restStart <= velocityRecord.Time && velocityRecord.Time <= restStart + restDuration);
            var restVelocity = restVelocities.Aggregate(0.0F, (sum, nextEl) => sum + nextEl.Value, finalSum => finalSum / restVelocities.Count());

            // First throws InvalidOperationException when no sample after the window rises above
            // the rest mean.
            return velocityRecords.SkipWhile(record => record.Time <= (restStart + restDuration)).First(record => record.Value > restVelocity).Time;
        }

        /// <summary>
        /// Finds the last speed minimum before the first clear speed peak on a smoothed, resampled
        /// y trace, then moves that coarse time to the slowest raw sample within half a grid step
        /// of it.
        /// </summary>
        public static float ComputeReactionTime_VelocityVariations(IEnumerable<Record<Vector2>> records, bool reversed = false)
        {
            // Negating y leaves the speeds unchanged, because they are absolute, but it also
            // changes what the smoothing receives, since both go through the same pipeline.
            var multiplier = reversed ? -1F : 1F;
            var resampledRecords = Resample(records);
            // Resample, smooth twice, keep y, then take central-difference speeds; the result has
            // two fewer samples than the resampled list.
            var velocitiesResampled = ComputeVelocities(
                AssembleDataToRecord(
                    resampledRecords.Select(resampledRecord => resampledRecord.Time),
                    GetSmooth(GetSmooth(resampledRecords.Select(record => new Vector2(record.Value.x, record.Value.y * multiplier))))
                ).Select(record => new Record<float> { Time = record.Time, Value = record.Value.y })
            );
            // Rescales the speeds to 0..1 so that the 0.1 peak threshold below does not depend on
            // how fast the movement was.
            var normalizedVelocitiesResampled = AssembleDataToRecord(
                velocitiesResampled.Select(record => record.Time),
                Normalize(velocitiesResampled.Select(record => record.Value))
            );
            var (minimumIndices, maximumIndices) = GetExtrema(normalizedVelocitiesResampled.Select(velocity => velocity.Value));
            // Earliest local speed maximum above 10% of the range; minor bumps in the rest phase
            // are skipped.
            var peakMaximumIndex = maximumIndices.First(maximumIndex => normalizedVelocitiesResampled[maximumIndex].Value > 0.1F);
            // Walks the minima backwards to get the one closest before the peak. Both this First
            // and the one above throw InvalidOperationException if nothing matches.
            var reactionTimeMinimumIndex = minimumIndices.AsEnumerable().Reverse().First(index => index < peakMaximumIndex);
            var reactionTimeResampled = normalizedVelocitiesResampled[reactionTimeMinimumIndex].Time;
            // Raw, unsmoothed speeds use the full 2D magnitude and fall within ±0.025 of the
            // coarse time.
            var realVelocities = ComputeVelocities(records).Where(record => (reactionTimeResampled - sampleTimeDelta / 2) <= record.Time && record.Time <= (reactionTimeResampled + sampleTimeDelta / 2));

            // With no raw sample in that window, the grid time is the best estimate available.
            if (realVelocities.Count() == 0)
            {
                return reactionTimeResampled;
            }

            // The loop keeps the earliest sample with the lowest raw speed, because the comparison
            // is strict.
            var reactionTime = 0F;
            var minVelocity = float.PositiveInfinity;

            foreach (var realVelocity in realVelocities)
            {
                if (realVelocity.Value < minVelocity)
                {
                    minVelocity = realVelocity.Value;
                    reactionTime = realVelocity.Time;
                }
            }

            return reactionTime;
        }

        /// <summary>
        /// Estimates when the movement phase that starts at reactionTime ends. It locates the y
        /// maximum at or after reactionTime on a smoothed, resampled trace, then picks a later
        /// turning point, with two fallbacks when the trace has too few extrema.
        /// </summary>
        public static float ComputeEndPhaseTime(IEnumerable<Record<Vector2>> records, float reactionTime, bool reversed = false)
        {
            var multiplier = reversed ? -1F : 1F;
            // The multiplier flips y so that the movement direction being tracked always appears
            // as rising toward a maximum.
            var resampledY = Resample(records.Select(record => new Record<float> { Time = record.Time, Value = record.Value.y * multiplier }));
            var smoothedY = AssembleDataToRecord(resampledY.Select(recordY => recordY.Time), GetSmooth(GetSmooth(resampledY.Select(record => record.Value))));
            var (yAxisLocalMinimaIndices, yAxisLocalMaximaIndices) = GetExtrema(smoothedY.Select(record => record.Value));
            // Stays 0, the first grid sample, when no y maximum lies at or after reactionTime.
            var inflectionPointYIndex = 0;
            var minimumDistanceToReactionTime = float.MaxValue;

            // All candidates lie at or after reactionTime, so the one closest to it is simply the
            // earliest such maximum.
            foreach (var maximumIndex in yAxisLocalMaximaIndices.Select(maximum => new { maximum, time = smoothedY[maximum].Time }).Where(maximumTimePair => maximumTimePair.time >= reactionTime).Select(maximumTimePair => maximumTimePair.maximum))
            {
                var distanceToReactionTime = Mathf.Abs(smoothedY[maximumIndex].Time - reactionTime);

                if (distanceToReactionTime < minimumDistanceToReactionTime)
                {
                    minimumDistanceToReactionTime = distanceToReactionTime;
                    inflectionPointYIndex = maximumIndex;
                }
            }


            // ComputeVelocities drops the first and last samples, so velocity index k holds the
            // time of smoothedY index k+1.
            var smoothedVelocities = ComputeVelocities(smoothedY);

            try
            {
                // Preferred result: the first y minimum after the next y maximum, i.e. the trace
                // goes up, up again, then comes back down.
                var secondMaximumIndex = yAxisLocalMaximaIndices.First(maxIndex => maxIndex > inflectionPointYIndex);

                inflectionPointYIndex = yAxisLocalMinimaIndices.First(minIndex => minIndex > secondMaximumIndex);
            }
            catch (InvalidOperationException)
            {
                try
                {
                    // Subtracting one maps the smoothedY minimum index into the index space of
                    // smoothedVelocities before searching its maxima.
                    var minimumIndex = yAxisLocalMinimaIndices.First(minIndex => minIndex > inflectionPointYIndex) - 1;

                    inflectionPointYIndex = GetExtrema(smoothedVelocities.Select(record => record.Value)).maximums.First(velMaximumIndex => velMaximumIndex > minimumIndex);
                    Debug.Log("Computing end-phase time using velocities");
                }
                catch (InvalidOperationException)
                {
                    // Last resort: assumes the phase lasts three times the delay from reaction to
                    // the first maximum; reaction 1.0 and maximum at 1.2 give 1.0 + 0.2 × 3 = 1.6.
                    var movementStartTime = smoothedY[inflectionPointYIndex].Time - reactionTime;

                    Debug.Log("Computing end-phase time using 3 times the phase beginning.");
                    return reactionTime + movementStartTime * 3;
                }
            }

            return smoothedY[inflectionPointYIndex].Time;
        }

        /// <summary>
        /// Splits the resampled y trace inside [reactionTime, endPhaseTime] at its turning point
        /// and returns the mean slope on each side, each converted to an angle by ConvertVelocity.
        /// </summary>
        public static (float velocityTop, float velocityBottom) ComputeVelocitiesTopBottom(IEnumerable<Record<Vector2>> records, float reactionTime, float endPhaseTime)
        {
            var resampled = Resample(records.Select(record => new Record<float> { Time = record.Time, Value = record.Value.y }));
            // Bounds are inclusive; an empty selection is logged and reported as (0, 0).
            var recordsSelection = resampled.FindAll(record => reactionTime <= record.Time && record.Time <= endPhaseTime).ToList();
            var firstVelocity = 0F;
            var secondVelocity = 0F;

            if (recordsSelection.Count == 0)
            {
                Debug.LogError($"No data {String.Join(", ", resampled.Select(x => x.ToString()))}");
                return (0f, 0f);
            }

            // Scales the slope's magnitude by 180, divides by 10 × patient height ×
            // patientCGEstimation, and returns the arcsine of that ratio in degrees. The result is
            // never negative.
            float ConvertVelocity(float platformAxis)
            {
                var displacement = Mathf.Abs((platformAxis * 360F) / (2F));
                var hypotenuse = 10 * PersistentSingleton<Variables>.Instance.PatientHeight * PlatformInputHandler.patientCGEstimation; // hypotenuse = Length of a shin/Length of a leg in m

                return Mathf.Asin(displacement / hypotenuse) * Mathf.Rad2Deg;
            }

            var minimumIndex = 0;
            var maximumIndex = 0;

            // Strict comparisons keep the first index of the highest and of the lowest value.
            for (int i = 0; i < recordsSelection.Count; i++)
            {
                if (recordsSelection[i].Value > recordsSelection[maximumIndex].Value)
                {
                    maximumIndex = i;
                }

                if (recordsSelection[i].Value < recordsSelection[minimumIndex].Value)
                {
                    minimumIndex = i;
                }
            }

            // An extreme at index 0 is the window's start, so the other extreme becomes the
            // turning point; otherwise the earlier of the two is used. For example, min at 0 and
            // max at 4 give 4, and min at 6 and max at 3 give 3.
            var turningPointIndex = minimumIndex == 0 ? maximumIndex : maximumIndex == 0 ? minimumIndex : Mathf.Min(minimumIndex, maximumIndex);

            // Endpoint slopes, i.e. the net change divided by the elapsed time, from the window
            // start to the turning point and from the turning point to the window end.
            firstVelocity = (recordsSelection[turningPointIndex].Value - recordsSelection[0].Value) / (recordsSelection[turningPointIndex].Time - recordsSelection[0].Time);
            secondVelocity = (recordsSelection[recordsSelection.Count - 1].Value - recordsSelection[turningPointIndex].Value) / (recordsSelection[recordsSelection.Count - 1].Time - recordsSelection[turningPointIndex].Time);

            Debug.Log($"Velocities : {ConvertVelocity(firstVelocity)} {ConvertVelocity(secondVelocity)}");

            return (ConvertVelocity(firstVelocity), ConvertVelocity(secondVelocity));
        }

        /// <summary>
        /// Averages the backward speeds inside runs of at least two consecutive samples at or above
        /// average, and separately inside runs at or below it. Samples equal to the average belong
        /// to both kinds of run.
        /// </summary>
        private static (float, float) AverageAboveBelowAvg(IEnumerable<Record<float>> records, float average)
        {
            var aboveSequences = records
                .SplitIntoSequences(record => record.Value >= average)
                .Where(sequence => sequence.Count >= 2)
                .Select(sequence => ComputeBackwardVelocities(sequence));

            var averageAbove = aboveSequences.MergeSequences().Select(velocityRecord => velocityRecord.Value).Average();

            var averageBelow = records
                .SplitIntoSequences(record => record.Value <= average)
                .Where(sequence => sequence.Count >= 2)
                .Select(sequence => ComputeBackwardVelocities(sequence))
                .MergeSequences().Select(velocityRecord => velocityRecord.Value).Average();
            return (averageAbove, averageBelow);
        }

        /// <summary>
        /// Groups consecutive elements that satisfy predicate into runs, dropping those that do
        /// not. With x &gt;= 5 on [6, 7, 1, 8, 2, 2], this gives [[6, 7], [8]].
        /// </summary>
        public static List<List<T>> SplitIntoSequences<T>(this IEnumerable<T> collection, Func<T, bool> predicate)
        {
            var aboveBelowList = new List<List<T>>();
            var sequence = new List<T>();

            foreach (var element in collection)
            {
                if (predicate(element))
                {
                    sequence.Add(element);
                }
                else if (sequence.Count > 0)
                {
                    aboveBelowList.Add(sequence);
                    sequence = new List<T>();
                }
            }

            if (sequence.Count > 0)
            {
                aboveBelowList.Add(sequence);
            }

            return aboveBelowList;
        }

        /// <summary>
        /// Flattens the runs into one list, keeping their order.
        /// </summary>
        public static List<T> MergeSequences<T>(this IEnumerable<IEnumerable<T>> collection)
        {
            var merged = new List<T>();
            collection.ForEach(sequence =>
            {
                sequence.ForEach(element =>
                {
                    merged.Add(element);
                });
            });
            return merged;
        }

        /// <summary>
        /// Central difference of 2D positions: each interior record gets the distance between its
        /// two neighbours divided by their time gap. With n records the result has n-2 entries, so
        /// at least two records are needed.
        /// </summary>
        public static List<Record<float>> ComputeVelocities(IEnumerable<Record<Vector2>> records)
        {
            var result = new List<Record<float>>();
            var previousRecord = default(Record<Vector2>);
            var currentRecord = records.First();
            var nextRecord = records.ElementAt(1);

            // Only previous, current and next are kept, each moved forward one step per iteration.
            for (var index = 1; index < records.Count() - 1; index++)
            {
                previousRecord = currentRecord;
                currentRecord = nextRecord;
                nextRecord = records.ElementAt(index + 1);
                result.Add(new Record<float>
                {
                    Time = currentRecord.Time,
                    Value = (nextRecord.Value - previousRecord.Value).magnitude / (nextRecord.Time - previousRecord.Time)
                });
            }

            return result;
        }
        /// <summary>
        /// Backward difference, giving the absolute value change from the previous record over the
        /// time gap. Entries run from index 1 to Count-2, so n records give n-2 speeds.
        /// </summary>
        public static List<Record<float>> ComputeBackwardVelocities(IEnumerable<Record<float>> records)
        {
            var result = new List<Record<float>>();
            var previousRecord = default(Record<float>);
            var currentRecord = records.First();

            for (var index = 1; index < records.Count() - 1; index++)
            {
                previousRecord = currentRecord;
                currentRecord = records.ElementAt(index);
                result.Add(new Record<float>
                {
                    Time = currentRecord.Time,
                    Value = Mathf.Abs((currentRecord.Value - previousRecord.Value) / (currentRecord.Time - previousRecord.Time))
                });
            }

            return result;
        }

        /// <summary>
        /// Scalar version of the central difference, returning absolute values. Times 0, 0.05, 0.1
        /// with values 0, 1, 3 give one entry at 0.05 equal to |3 − 0| / 0.1 = 30.
        /// </summary>
        public static List<Record<float>> ComputeVelocities(IEnumerable<Record<float>> records)
        {
            var result = new List<Record<float>>();
            var previousRecord = default(Record<float>);
            var currentRecord = records.First();
            var nextRecord = records.ElementAt(1);

            for (var index = 1; index < records.Count() - 1; index++)
            {
                previousRecord = currentRecord;
                currentRecord = nextRecord;
                nextRecord = records.ElementAt(index + 1);
                result.Add(new Record<float>
                {
                    Time = currentRecord.Time,
                    Value = Mathf.Abs((nextRecord.Value - previousRecord.Value) / (nextRecord.Time - previousRecord.Time))
                });
            }

            return result;
        }

        /// <summary>
        /// Filters the records to the [reactionTime, endPhaseTime] window, takes y, resamples,
        /// converts each sample to a lean angle, and returns the mean absolute central-difference
        /// rate of that angle.
        /// </summary>
        public static float ComputeLeanAngleYVelocity(IEnumerable<Record<Vector2>> records, float reactionTime, float endPhaseTime)
            => ComputeVelocities(
                ConvertToLeanAnglesY(
                    Resample(
                        records.Where(record => reactionTime <= record.Time && record.Time <= endPhaseTime).Select(record => new Record<float> { Time = record.Time, Value = record.Value.y })
                    )
                )
            ).Select(record => record.Value).Average();

        /// <summary>
        /// The y value goes into both vector components, and only the y of the resulting
        /// displacement is used, together with the patient height from the shared Variables
        /// singleton.
        /// </summary>
        private static IEnumerable<Record<float>> ConvertToLeanAnglesY(IEnumerable<Record<float>> cogYs)
        {
            return cogYs.Select(cogYRecord => new Record<float>
            {
                Time = cogYRecord.Time,
                Value = PlatformInputHandler.GetLeanAngleY(PlatformInputHandler.GetDisplacementFromCOP(Vector2.one * cogYRecord.Value).y, PersistentSingleton<Variables>.Instance.PatientHeight)
            });
        }

        /// <summary>
        /// Returns the alternating local minima and maxima indices, seeding index 0 from the first
        /// slope. The final element is never recorded, and a plateau is reported at its last index.
        /// [1, 3, 2, 4] gives minima [0, 2] and maxima [1].
        /// </summary>
        public static (List<int> minimums, List<int> maximums) GetExtrema(IEnumerable<float> values)
        {
            var minimumIndices = new List<int>();
            var maximumIndices = new List<int>();

            if (values.Count() == 0)
            {
                return (minimumIndices, maximumIndices);
            }

            if (values.Count() == 1)
            {
                minimumIndices.Add(0);
                maximumIndices.Add(0);
                return (minimumIndices, maximumIndices);
            }

            bool extremumSearch;

            // If the first two values are equal, index 0 counts as a minimum.
            if (values.First() > values.ElementAt(1))
            {
                maximumIndices.Add(0);
                extremumSearch = false; // We initialize our search on a minimum
            }
            else
            {
                minimumIndices.Add(0);
                extremumSearch = true; // We initialize our search on a maximum
            }

            var index = 1;
            var previous = values.First();

            foreach (var current in values.Skip(1))
            {
                // Equal neighbours are skipped, so a flat stretch does not change the search
                // direction.
                if (previous != current)
                {
                    var isCurrentMaximum = previous < current;

                    // A change of slope direction means the previous sample was a turning point.
                    if (extremumSearch != isCurrentMaximum)
                    {
                        if (extremumSearch)
                        {
                            // index is the position of current, so index - 1 is the sample where
                            // the slope changed.
                            maximumIndices.Add(index - 1);
                        }
                        else
                        {
                            minimumIndices.Add(index - 1);
                        }

                        extremumSearch = isCurrentMaximum;
                    }
                }

                previous = current;
                index++;
            }

            return (minimumIndices, maximumIndices);
        }

        /// <summary>
        /// Maps the lowest value to 0 and the highest to 1 with a linear scale; [2, 4, 6] gives [0,
        /// 0.5, 1].
        /// </summary>
        public static IEnumerable<float> Normalize(IEnumerable<float> values) => Normalize(values, values.Min(), values.Max());

        /// <summary>
        /// Mathf.InverseLerp clamps, so values outside [min, max] become 0 or 1.
        /// </summary>
        public static IEnumerable<float> Normalize(IEnumerable<float> values, float min, float max) => values.Select(value => Mathf.InverseLerp(min, max, value));

        /// <summary>
        /// Smooths x and y independently and then pairs them again by index.
        /// </summary>
        public static List<Vector2> GetSmooth(IEnumerable<Vector2> values)
        {
            var smoothedX = GetSmooth(values.Select(value => value.x));
            var smoothedY = GetSmooth(values.Select(value => value.y));
            var result = new List<Vector2>();

            for (var i = 0; i < smoothedX.Count; i++)
            {
                result.Add(new Vector2(smoothedX[i], smoothedY[i]));
            }

            return result;
        }

        /// <summary>
        /// A symmetric five-point weighted average with weights −3, 12, 17, 12, −3 over 35.
        /// Constant input stays unchanged, and a single 35 among zeros becomes 17 in its own
        /// position.
        /// </summary>
        public static List<float> GetSmooth(IEnumerable<float> values)
        {
            var coefficients = new float[] { 17F, 12F, -3F }; // Used parabola : 17/35 + 12*(1-x²) -3*(1-3x²)
            // 17 + 2 × (12 − 3) = 35, so the weights sum to one after division.
            var sum = coefficients.First() + (coefficients.Skip(1).Sum() * 2);
            var coefficientsCount = coefficients.Count() - 1;
            // Repeating the first and last values twice gives every point a full five-point
            // window, so the output has as many values as the input.
            var startPadding = Enumerable.Repeat(values.First(), coefficientsCount); // count must be "coefficientsCount"
            var endPadding = Enumerable.Repeat(values.Last(), coefficientsCount); // count must be "coefficientsCount"
            var paddedValues = startPadding.Concat(values).Concat(endPadding);
            var resultValues = new List<float>();

            for (var centralValueIndex = 0; centralValueIndex < values.Count(); centralValueIndex++)
            {
                var newCentralValue = 0.0F;

                // leftIndex 2 then 1 reads the two samples before the centre, with weights −3 and
                // 12.
                for (var leftIndex = coefficientsCount; leftIndex > 0; leftIndex--)
                {
                    newCentralValue += paddedValues.ElementAt(centralValueIndex + coefficientsCount - leftIndex) * coefficients[leftIndex];
                }

                // rightIndex 0..2 reads the centre and the two samples after it, with weights 17,
                // 12 and −3.
                for (var rightIndex = 0; rightIndex <= coefficientsCount; rightIndex++)
                {
                    newCentralValue += paddedValues.ElementAt(centralValueIndex + coefficientsCount + rightIndex) * coefficients[rightIndex];
                }

                resultValues.Add(newCentralValue / sum);
            }

            return resultValues;
        }

        // The records should now be equally spaced in time.
        public static List<Record<float>> Resample(IEnumerable<Record<float>> records)
        {
            // We add one because we start from right after the first time
            var  currentTime = records.First().Time + sampleTimeDelta;
            var result = new List<Record<float>>();

            // The output starts with the original first record, unchanged, followed by
            // interpolated points every sampleTimeDelta. Times must be ascending.
            result.Add(records.First());
            var count = records.Count();
            var reachedEnd = false;
            var recordIndex = 0;

            // recordIndex only moves forward, and the loop ends at the first grid time beyond the
            // last record. For times 0, 0.03 and 0.08, grid point 0.05 lies 40% of the way from
            // 0.03 to 0.08, and 0.10 ends the loop.
            while (true)
            {
                // We find the first record with a larger time
                while (records.ElementAt(recordIndex).Time < currentTime)
                {
                    recordIndex++;

                    if (recordIndex == count)
                    {
                        reachedEnd = true;
                        break;
                    }
                }

                if (reachedEnd)
                {
                    return result;
                }

                var newer = records.ElementAt(recordIndex);
                var older = records.ElementAt(recordIndex - 1);
                // Position of the grid time between its two neighbouring records, used as the
                // interpolation weight. Because the first record's time is below the first grid
                // time, recordIndex is at least 1 at this point.
                var valueTime = Mathf.InverseLerp(older.Time, newer.Time, currentTime);

                result.Add(new Record<float>
                {
                    Time = currentTime,
                    Value = Mathf.Lerp(older.Value, newer.Value, valueTime)
                });
                currentTime += sampleTimeDelta;
            }
        }

        /// <summary>
        /// Same grid walk as the scalar overload, interpolating both axes with Vector2.Lerp.
        /// </summary>
        public static List<Record<Vector2>> Resample(IEnumerable<Record<Vector2>> records)
        {
            var currentTime = records.First().Time + sampleTimeDelta;
            var result = new List<Record<Vector2>>();

            result.Add(records.First());
            var count = records.Count();
            var reachedEnd = false;
            var recordIndex = 0;

            while (true)
            {
                while (records.ElementAt(recordIndex).Time < currentTime)
                {
                    recordIndex++;

                    if (recordIndex == count)
                    {
                        reachedEnd = true;
                        break;
                    }
                }

                if (reachedEnd)
                {
                    return result;
                }

                var newer = records.ElementAt(recordIndex);
                var older = records.ElementAt(recordIndex - 1);
                var valueTime = Mathf.InverseLerp(older.Time, newer.Time, currentTime);

                result.Add(new Record<Vector2>
                {
                    Time = currentTime,
                    Value = Vector2.Lerp(older.Value, newer.Value, valueTime)
                });
                currentTime += sampleTimeDelta;
            }
        }

        /// <summary>
        /// Pairs the two sequences by index. The length of time sets the count, so value must have
        /// at least as many elements.
        /// </summary>
        public static List<Record<T>> AssembleDataToRecord<T>(IEnumerable<float> time, IEnumerable<T> value)
        {
            var result = new List<Record<T>>();

            for (int i = 0; i < time.Count(); i++)
            {
                result.Add(new Record<T> { Time = time.ElementAt(i), Value = value.ElementAt(i) });
            }
            return result;
        }
    }
}
