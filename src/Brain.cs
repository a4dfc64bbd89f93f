/*
 * Fully connected feed-forward network used as one car's controller in the evolution. A brain is
 * built from a list of layer sizes with random weights, or copied from another brain. FeedForward
 * turns sensor inputs into the output layer, and fitness is accumulated and compared so brains can
 * be sorted. CrossBreed and the mutation methods produce the next generation's weights. Weight
 * setup and mutation draw from the PreferenceValues buffer, so SetDefaultValues must have run
 * before any brain is built.
 */
using System.Collections.Generic;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Linq;
using UnityEngine;

public class Brain : IComparable<Brain> {
	int[] layers; //(layers) 5,4,3,2,,,
	float[][] neurons; //(neurons count,layers) 5,5,5, <3> 4,4,4,
	/// <summary>
	/// weights[l][n][p] is the weight from neuron p of layer l to neuron n of layer l+1; for layers
	/// 5,4,3,2 that gives 4×5, 3×4 and 2×3, which is 38 weights.
	/// </summary>
	public float[][][] weights; //(neuron value, neurons,layers)  [5], 4,6,5,
				//weight, neuron, layer
				//(layer, neuron, weight),
	float fitness;
	public string AFType;

	public float Rate = PreferenceValues.mutationRate;

	/*-----------------		 Brain CONSTRUCTOR		-----------------------*/
	public Brain(int[] layers)
	{
		// The activation name is fixed when the brain is built, so later preference changes affect
		// only new brains; a null or unknown name falls back to linear.
		AFType = PreferenceValues.af;

		this.layers = new int[layers.Length];
		for (int i = 0; i < layers.Length; i++)
			this.layers[i] = layers[i];
		
		InitNeurons();
		InitWeights();
	}

	public Brain() {
		AFType = PreferenceValues.af;
		int[] lays = new int[] { 5, 4, 3, 2 };
		layers = new int[lays.Length];
		for (int i = 0; i < lays.Length; i++)
			layers[i] = lays[i];
		InitNeurons();
		InitWeights();
	}

	public Brain(Brain copy) {
		AFType = copy.AFType;
		layers = new int[copy.layers.Length];
		for (int i = 0; i < copy.layers.Length; i++)
			layers[i] = copy.layers[i];
		InitNeurons();
		InitWeights();
		// The shapes are rebuilt from the copy's layers first so the element-wise copy matches,
		// and the random weights from InitWeights are then overwritten.
		CopyWeights(copy.weights);
	}

	void InitNeurons()
	{
		List<float[]> neuronList = new List<float[]>();
		for (int i = 0; i < layers.Length; i++)						//run through all layers
			neuronList.Add(new float[layers[i]]);					//add layer to neuron list
		neurons = neuronList.ToArray();								//convert list to array
		//just the object, not the weights.
	}

	void InitWeights() {
		List<float[][]> weightList = new List<float[][]>();
		/************ weights for layers 		e,g. [0][4][5][6][7]	************/
		for (int i = 1; i < layers.Length; i++)                                           //run through all layers (weights in relation to layers)
		{
			List<float[]> layerWeightList = new List<float[]>();         //layer's weights
			int prevLayerWeightCount = layers[i - 1];                   //number of neurons in the layer behind the current one

			for (int currentNeuronCount = 0; currentNeuronCount < neurons[i].Length; currentNeuronCount++)           //run through the number of current neurons 
			{
				float[] neuronWeights = new float[prevLayerWeightCount];                                //one weight per neuron of the previous layer 
				for (int previousLayerNeurons = 0; previousLayerNeurons < prevLayerWeightCount; previousLayerNeurons++)              //iterate over the neuron's weights
				{
					neuronWeights[previousLayerNeurons] = PreferenceValues.GetRandomValue();             //store all the weight
				}
				layerWeightList.Add(neuronWeights);                                                //store the neuron's weights to the layer
			}
			weightList.Add(layerWeightList.ToArray());                                           //store the layer to the weight list
		}

		weights = weightList.ToArray(); //convert to array for weights.
	}

	public float[] FeedForward(float[] inputs) {
		//put the inputs to the apprioate neurons = input layer
		for (int i = 0; i < inputs.Length; i++) //iterate through inputs
		{
			// inputs may be shorter than the input layer, in which case the remaining input
			// neurons keep their previous values; a longer array throws.
			neurons[0][i] = inputs[i]; // add input to input layer
		}
		//feed forward to through the other layers
		for (int layer = 1; layer < layers.Length; layer++) //iterate through hidden layers, 4,3,2
		{
			for (int neuron = 0; neuron < neurons[layer].Length; neuron++)   //iterate through the neurons for that layer (to - 0)
			{
				// With tanh, a neuron whose weighted inputs sum to 0 still outputs tanh(0.25),
				// which is about 0.245.
				float sum = 0.25f; // bias
				for (int prevNeuron = 0; prevNeuron < neurons[layer - 1].Length; prevNeuron++)
				{
					sum += weights[layer - 1][neuron][prevNeuron] * neurons[layer - 1][prevNeuron];
				}
				sum = ActivationFunction(sum);
				neurons[layer][neuron] = sum;

			}
		}

		// Returns the internal output array rather than a copy, so the next call overwrites any
		// results the caller kept.
		return neurons[neurons.Length - 1];
	}
	
	public void Mutate() {
		for (int i = 0; i < weights.Length; i++)
		{
			for (int j = 0; j < weights[i].Length; j++)
			{
				for (int k = 0; k < weights[i][j].Length; k++)
				{
					float wt = weights[i][j][k];
					
					//get a random value for the individual weight
					// and check which section it falls into

					float rand = (PreferenceValues.GetRandomValue() + 1) * 500;

					// rand lies in [0, 1000) and the branches are tried in order: up to 2
					// flips the sign, up to 4 resets the weight into [-0.5, 0.5), up to 6 scales
					// it by [0.5, 1.5), up to 8 scales it by [-0.5, 0.5), and above 8 leaves it
					// unchanged.
					if (rand <= 2)
						wt *= -1.0f;
					else if (rand <= 4)
						wt = UnityEngine.Random.Range(-0.5f, 0.5f);
					else if (rand <= 6)
					{
						wt *= PreferenceValues.GetRandomValue() / 2 + 1;
					}
					else if (rand <= 8)
					{
						wt *= PreferenceValues.GetRandomValue() / 2;
					}

					weights[i][j][k] = wt;
				}
			}
		}
	}

	void CopyWeights(float[][][] copyWeights)
    {
		for (int i = 0; i < weights.Length; i++)
		{
			for (int j = 0; j < weights[i].Length; j++)
			{
				for (int k = 0; k < weights[i][j].Length; k++)
				{
					weights[i][j][k] = copyWeights[i][j][k];
				}
			}
		}
	}

	public void AddFitness(float fit)
    {
		fitness += fit;
    }
	public void SetFitness(float fit)
    {
		fitness = fit;
    }	

	public float GetFitness(float fit)
    {
		return fitness;
    }

	public int CompareTo(Brain other)
	{
		// Sorts by ascending fitness and puts any brain after null, so a sorted list ends with the
		// fittest brain.
		if (other == null)
			return 1;

		if(fitness > other.fitness)
			return 1;
		else if(fitness < other.fitness)
			return -1;
		return 0;
	}

	public Brain CrossBreed(Brain OtherParent)
	{
		// Copying the other parent gives the child the right shape; each weight is then taken from
		// one parent, chosen by the sign of a buffered random value.
		Brain child = new Brain(OtherParent);
		// This mutates the calling parent itself before its weights are sampled; with Rate at
		// 0.025, about one weight in forty moves by up to ±0.5.
		MutateSimple(Rate);//slight mutation
		for (int i = 0; i < weights.Length; i++)
		{
			for (int j = 0; j < weights[i].Length; j++)
			{
				for (int k = 0; k < weights[i][j].Length; k++)
				{
					//replace current weight
					child.weights[i][j][k] = (PreferenceValues.GetRandomValue() < 0) ?
						OtherParent.weights[i][j][k] : weights[i][j][k];
				}
			}
		}
		return child;
	}

	public void MutateSimple(double rate)
	{
		for (int i = 0; i < weights.Length; i++)
		{
			for (int j = 0; j < weights[i].Length; j++)
			{
				for (int k = 0; k < weights[i][j].Length; k++)
				{
					// rate is a probability per weight, so 0 leaves every weight unchanged and 1
					// shifts every one.
					if (UnityEngine.Random.Range(0.0f, 1.0f) <= rate)
					{
						weights[i][j][k] += UnityEngine.Random.Range(-0.5f, 0.5f);
					}
				}
			}
		}
	}

	public float ActivationFunction(float value)
    {
		switch (AFType)
        {
			case "sigmoid":
				return afSigmoid(value);
			case "linear":
				return afLinear(value);
			case "tanh":
				return afTanh(value);
			case "step":
				return afStep(value);
			default:
				return afLinear(value);
        }

    }

	public float afStep(float value)
    {
		if (value <= 0)
			return 0f;
		return 1f;
    }

	public float afTanh(float value)
    {
		return (float)System.Math.Tanh(value);
    }

	public float afLinear(float value)
    {
		return value;
    }

	public float afSigmoid(float value)
	{
		// Maps any input into (0, 1); an input of 0 gives 0.5.
		return 1 / (1 + (float)System.Math.Exp(-value));
	}
}
